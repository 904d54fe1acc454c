// Stand-in for BestHTTP (BestHTTP.Extensions): the game imports the namespace and uses nothing in it.
namespace BestHTTP.Extensions
{
    // Keeps the namespace in the assembly so that `using BestHTTP.Extensions;` resolves.
    internal static class NamespaceMarker
    {
    }
}
