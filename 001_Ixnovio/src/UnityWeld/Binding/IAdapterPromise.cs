namespace UnityWeld.Binding
{
    using RSG;

    /// <summary>
    /// This interface is implemented on adapters that may need to wait until
    /// a value is available, e.g. reading from a file.
    /// </summary>
    public interface IAdapterPromise : IAdapter
    {
        /// <summary>
        /// Wait until a value is returned, e.g. read from a file.
        /// </summary>
        IPromise WaitToConvert(object valueIn, AdapterOptions options);
    }
}
