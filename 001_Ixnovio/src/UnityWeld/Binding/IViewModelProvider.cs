namespace UnityWeld.Binding
{
    /// <summary>
    /// Apply this interface to a view that has a Java-esque getter that returns
    /// the instantiated type of your viewModel. You should only implement this interface on one
    /// view per templated view (as implements <see cref="ITemplate"/>)
    /// </summary>
    public interface IViewModelProvider
    {
        /// <summary>
        /// Return the instance of your viewmodel.
        /// </summary>
        /// <returns>The ViewModel.</returns>
        object GetViewModel();

        /// <summary>
        /// Get the full name of the type of view model you're using, e.g. typeof(MyViewModel).FullName;
        /// </summary>
        /// <returns>The full type name.</returns>
        string GetViewModelTypeName();
    }
}
