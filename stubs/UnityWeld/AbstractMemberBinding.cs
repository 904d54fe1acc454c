// Stand-in for UnityWeld (UnityWeld.Binding): AbstractMemberBinding, the base of binding components.
using System;
using System.Reflection;
using UnityEngine;

namespace UnityWeld.Binding
{
    /// <summary>
    /// Base of the components that bind a view model member. Connects on Awake (unless it sits in a
    /// Template that has no view model yet; the template connects it later through Init) and
    /// disconnects on OnDestroy. The view model is found by walking up from this game object.
    /// </summary>
    public abstract class AbstractMemberBinding : MonoBehaviour, IMemberBinding
    {
        public abstract void Connect();

        public abstract void Disconnect();

        public virtual void Init()
        {
            Connect();
        }

        protected virtual void Awake()
        {
            var template = FindInParents<Template>(transform);
            if (template == null || template.GetViewModel() != null)
            {
                Init();
            }
        }

        protected virtual void OnDestroy()
        {
            Disconnect();
        }

        /// <summary>
        /// The fork's form: "Member[indexer]" gives ("Member", "indexer"); without brackets the
        /// indexer is null. A leading "Type." is dropped, so "Ns.Type.Member" gives "Member".
        /// </summary>
        public static void ParseEndPointReference(string endPointReference, out string memberName, out string indexer)
        {
            var text = endPointReference ?? string.Empty;
            indexer = null;
            var open = text.IndexOf('[');
            if (open >= 0 && text.EndsWith("]"))
            {
                indexer = text.Substring(open + 1, text.Length - open - 2);
                text = text.Substring(0, open);
            }
            memberName = text.Substring(text.LastIndexOf('.') + 1);
        }

        /// <summary>
        /// Parses "[Type.]Member[indexer]" and finds the view model it names: the nearest one
        /// (this game object first, then its parents) that is provided by an IViewModelProvider or
        /// is a component whose class carries [Binding], whose type name matches Type (full or
        /// short name) or, when no Type is given, that has the member. Throws when none is found.
        /// </summary>
        protected void ParseViewModelEndPointReference(string endPointReference, out string memberName, out object viewModel)
        {
            ParseEndPointReference(endPointReference, out memberName, out _);
            var text = endPointReference ?? string.Empty;
            var open = text.IndexOf('[');
            if (open >= 0)
            {
                text = text.Substring(0, open);
            }
            var dot = text.LastIndexOf('.');
            var typeName = dot < 0 ? null : text.Substring(0, dot);
            var member = memberName;

            for (var current = transform; current != null; current = current.parent)
            {
                foreach (var component in current.GetComponents<MonoBehaviour>())
                {
                    object candidate;
                    string candidateTypeName;
                    if (component is IViewModelProvider provider)
                    {
                        candidate = provider.GetViewModel();
                        candidateTypeName = provider.GetViewModelTypeName();
                    }
                    else if (component.GetType().IsDefined(typeof(BindingAttribute), true))
                    {
                        candidate = component;
                        candidateTypeName = component.GetType().FullName;
                    }
                    else
                    {
                        continue;
                    }
                    if (candidate == null)
                    {
                        continue;
                    }
                    var type = candidate.GetType();
                    var matches = typeName == null
                        ? type.GetProperty(member, BindingFlags.Instance | BindingFlags.Public) != null
                        : typeName == candidateTypeName || typeName == type.FullName || typeName == type.Name;
                    if (matches)
                    {
                        viewModel = candidate;
                        return;
                    }
                }
            }
            throw new Exception(string.Format("Failed to find a view model for '{0}' from game object '{1}'", endPointReference, gameObject.name));
        }

        internal static T FindInParents<T>(Transform start) where T : Component
        {
            for (var current = start; current != null; current = current.parent)
            {
                var found = current.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
