// Stand-in for UnityWeld (UnityWeld.Binding): AbstractTemplateSelector, the base of bindings that copy a Template per view model.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityWeld.Binding.Internal;

namespace UnityWeld.Binding
{
    /// <summary>
    /// Keeps one copy of a template (a child of templatesRoot carrying a Template whose
    /// ViewModelTypeName matches the view model's type, or one of its base types) for each view
    /// model it is given, as children of this game object.
    /// </summary>
    public abstract class AbstractTemplateSelector : AbstractMemberBinding
    {
        [SerializeField]
        protected string viewModelPropertyName;

        [SerializeField]
        protected GameObject templatesRoot;

        protected object viewModel;

        protected PropertyWatcher viewModelPropertyWatcher;

        private readonly List<KeyValuePair<object, GameObject>> instantiatedTemplates = new List<KeyValuePair<object, GameObject>>();

        public string ViewModelPropertyName
        {
            get => viewModelPropertyName;
            set => viewModelPropertyName = value;
        }

        public GameObject TemplatesRoot
        {
            get => templatesRoot;
            set => templatesRoot = value;
        }

        /// <summary>
        /// Copies the template matching the view model under this game object, at the given
        /// sibling index (or last when the index is negative or past the end), and binds it.
        /// </summary>
        protected void InstantiateTemplate(object templateViewModel, int index = -1)
        {
            if (templateViewModel == null)
            {
                throw new ArgumentNullException(nameof(templateViewModel));
            }
            var template = FindTemplate(templateViewModel.GetType())
                ?? throw new Exception(string.Format("No template for view model type {0} under templates root of '{1}'", templateViewModel.GetType().FullName, gameObject.name));

            var copy = Instantiate(template, transform);
            // The copy is appended last; moving the siblings from index onwards behind it puts it at index.
            var last = transform.childCount - 1;
            if (index >= 0 && index < last)
            {
                for (var i = index; i < last; i++)
                {
                    transform.GetChild(index).SetAsLastSibling();
                }
            }
            copy.gameObject.SetActive(true);
            copy.InitChildBindings(templateViewModel);
            instantiatedTemplates.Add(new KeyValuePair<object, GameObject>(templateViewModel, copy.gameObject));
        }

        /// <summary>Destroys the copies made for the view model, if any.</summary>
        protected void DestroyTemplate(object templateViewModel)
        {
            var doomed = instantiatedTemplates.Where(e => ReferenceEquals(e.Key, templateViewModel)).ToList();
            instantiatedTemplates.RemoveAll(e => ReferenceEquals(e.Key, templateViewModel));
            foreach (var entry in doomed)
            {
                Destroy(entry.Value);
            }
        }

        protected void DestroyAllTemplates()
        {
            foreach (var entry in instantiatedTemplates)
            {
                Destroy(entry.Value);
            }
            instantiatedTemplates.Clear();
        }

        private Template FindTemplate(Type viewModelType)
        {
            if (templatesRoot == null)
            {
                return null;
            }
            var templates = templatesRoot.GetComponentsInChildren<Template>(true);
            for (var type = viewModelType; type != null; type = type.BaseType)
            {
                var match = templates.FirstOrDefault(t => t.ViewModelTypeName == type.FullName || t.ViewModelTypeName == type.Name);
                if (match != null)
                {
                    return match;
                }
            }
            return null;
        }
    }
}
