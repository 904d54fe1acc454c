using System;

namespace Ixnovio.Battle.Pathfinding.AStar {
    /// <summary>
    /// Names who wrote a piece of the path finder.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class AuthorAttribute : Attribute {
        public string Name { get; }

        public AuthorAttribute(string name) {
            Name = name;
        }
    }
}
