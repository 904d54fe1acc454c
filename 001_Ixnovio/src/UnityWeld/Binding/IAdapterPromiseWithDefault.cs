namespace UnityWeld.Binding
{
    /// <summary>
    /// This interface is implemented if a "default" value should be given
    /// immediately until the promise is finished waiting on the value, e.g., web service.
    /// </summary>
    public interface IAdapterPromiseWithDefault : IAdapterPromise, IAdapter
    {
        /// <summary>
        /// Whether or not the adapter should return a default value immediately
        /// before waiting for the asynchronous data.
        /// </summary>
        bool UseDefault { get; }

        /// <summary>
        /// This value is returned immediately to the binder if
        /// <see cref="UseDefault"/> is set to true.
        /// </summary>
        object GetDefault(object valueIn, AdapterOptions options);
    }
}
