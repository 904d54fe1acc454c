namespace UnityWeld.Binding
{
    /// <summary>
    /// Adapters can be used to manipulate a value before it's bound to another member.
    /// </summary>
    public interface IAdapter
    {
        /// <summary>
        /// Takes a value from the source object and manipulates it before the binder sets
        /// it on the destination object.
        /// </summary>
        /// <param name="valueIn">The value coming from the source object.</param>
        /// <param name="options">Parameters to help convert the value.</param>
        /// <returns>Whatever you want it to be.</returns>
        object Convert(object valueIn, AdapterOptions options);
    }
}
