/*
 * Priority queue contract in which Push returns an int and Update takes an int.
 */
namespace Ixnovio.Battle.Pathfinding.AStar {
    [Author("Doe, Jordan")]
    public interface IPriorityQueue<T> {

        int Push(T item);
        T Pop();
        T Peek();
        void Update(int i);
    }
}
