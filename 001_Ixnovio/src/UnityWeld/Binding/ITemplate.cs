namespace UnityWeld.Binding
{
    /// <summary>
    /// Allows you to create a generic prefab binding template for creating
    /// multiple copies of the same prefab that binds against different
    /// parent view models.
    /// 
    /// For example, you have a prefab of a blog entry, and you need to create 15
    /// copies of it, but each bind against a different blog entry.
    /// </summary>
    public interface ITemplate
    {
        /// <summary>
        /// Manually initializes child bindings by giving the template a parent ViewModel.
        /// You'd call this method immediately after instatiating a template.
        /// </summary>
        /// <param name="viewModel">The parent viewmodel for the child binder to bind against.</param>
        void InitChildBindings(object viewModel);
    }
}
