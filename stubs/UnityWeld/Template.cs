// Stand-in for UnityWeld (UnityWeld.Binding): Template, the root of a prefab copied once per view model.
using UnityEngine;

namespace UnityWeld.Binding
{
    /// <summary>
    /// Marks a template game object and provides its view model to the bindings below it.
    /// ViewModelTypeName (full or short type name) is what template selectors match against.
    /// </summary>
    public class Template : MonoBehaviour, ITemplate, IViewModelProvider
    {
        [SerializeField]
        private string viewModelTypeName;

        private object viewModel;

        public string ViewModelTypeName
        {
            get => viewModelTypeName;
            set => viewModelTypeName = value;
        }

        public object GetViewModel()
        {
            return viewModel;
        }

        public string GetViewModelTypeName()
        {
            return viewModelTypeName;
        }

        /// <summary>Sets the view model, then (re)connects the bindings below this template (not those of nested templates).</summary>
        public void InitChildBindings(object viewModel)
        {
            this.viewModel = viewModel;
            foreach (var binding in GetComponentsInChildren<AbstractMemberBinding>(true))
            {
                if (AbstractMemberBinding.FindInParents<Template>(binding.transform) == this)
                {
                    binding.Init();
                }
            }
        }
    }
}
