/*
 * Three collection change kinds: add, remove, or whole-list reset.
 */
namespace UnityWeld.Binding
{
    public enum NotifyCollectionChangedAction
    {
        Add,
        Remove,
        Reset
    }
}
