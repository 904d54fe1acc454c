/*
 * Binds a view-model collection to instantiated UI templates, creating them page by page rather
 * than all at once. Binding reads the bound property by reflection, records each item in a
 * dictionary with its index and a loaded flag, and subscribes to collection change events. Only
 * items whose index is below the current load amount are instantiated, one after another through a
 * promise sequence with short timer delays; a load-more button raises that amount. A property
 * change on the view model unbinds and rebinds, destroying every template and clearing the
 * dictionary, but the load amount raised so far is kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RSG;
using Ixnovio.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using UnityWeld.Binding.Internal;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Dictionary key pairing an item with its position. Equality compares the item by reference
    /// and the hash uses the item's own hash, so the index never affects lookup and is only carried
    /// along.
    /// </summary>
    public class TemplateViewModelIndex
    {
        public object TemplateViewModel;
        public int Index;

        public TemplateViewModelIndex(object templateViewModel, int index)
        {
            TemplateViewModel = templateViewModel;
            Index = index;
        }
        
        public override int GetHashCode()
        {
            return TemplateViewModel.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TemplateViewModelIndex))
            {
                return false;
            }

            var other = obj as TemplateViewModelIndex;

            return this.TemplateViewModel == other.TemplateViewModel;
        }
    }

    [HelpURL("https://github.com/Real-Serious-Games/Unity-Weld")]
    public class LargeCollectionBinding : AbstractTemplateSelector
    {
        #region Unity Inspector Fields

        /// <summary>
        /// Makes the start amount apply on the first bind only; later rebinds keep whatever
        /// LoadMoreTemplates has raised the limit to.
        /// </summary>
        private bool _isStart = true;

        [SerializeField] 
        private Button _loadMoreButton;
        
        [SerializeField]
        private int _minStartLoadAmount = 5;
        
        [SerializeField]
        private int _loadMoreAmount = 5;

        private int _currentLoadedAmount;
        
        /// <summary>
        /// False means the item is known but not yet queued; true means its template has been
        /// queued or created.
        /// </summary>
        private IDictionary<TemplateViewModelIndex, bool> _knownTemplateViewModels = new Dictionary<TemplateViewModelIndex, bool>();
        
        #endregion

        private IEnumerable viewModelCollectionValue;
        
        public override void Connect()
        {
            // Disconnecting first keeps a repeated Connect from subscribing twice or adding a
            // second button listener.
            Disconnect();

            string propertyWatcherPath;
            object newLastFoundObject;
            // Resolves the endpoint to the object holding the property and the path to watch; any
            // change on that path rebuilds the whole collection.
            ParseViewModelEndPointReference(this.viewModelPropertyName, out propertyWatcherPath, out newLastFoundObject);
            this.viewModel = newLastFoundObject;
            this.viewModelPropertyWatcher = new PropertyWatcher(newLastFoundObject, propertyWatcherPath, () => NotifyPropertyChanged_PropertyChanged());

            BindCollection();

            if (_loadMoreButton != null)
            {
                _loadMoreButton.onClick.AddListener(() =>
                {
                    LoadMoreTemplates();
                });
            }
        }

        public override void Disconnect()
        {
            UnbindCollection();
            
            if (this.viewModelPropertyWatcher != null)
            {
                this.viewModelPropertyWatcher.Dispose();
                this.viewModelPropertyWatcher = null;
            }
            this.viewModel = null;

            if (_loadMoreButton != null)
            {
                _loadMoreButton.onClick.RemoveAllListeners();
            }
        }

        private void NotifyPropertyChanged_PropertyChanged()
        {
            RebindCollection();
        }

        void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Takes the index from the list position when the collection is an IList,
                    // otherwise from the current child count. New items are only recorded as
                    // unloaded here, and they appear at the next InstantiateLoadedTemplates call,
                    // such as a load-more press.
                    if (e.NewItems != null)
                    {
                        var viewModelCollectionList = viewModelCollectionValue as IList;
                        foreach (var newItem in e.NewItems)
                        {
                            int index;
                            if (viewModelCollectionList == null)
                            {
                                index = transform.childCount;
                            }
                            else
                            {
                                index = viewModelCollectionList.IndexOf(newItem);
                            }
                            
                            AddKnownTemplate(newItem, index);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        // Destroys the item's template, then drops its key by matching the item
                        // reference, the same comparison the key's Equals uses.
                        foreach (var item in e.OldItems)
                        {
                            DestroyTemplate(item);
                            
                            var ktvm = _knownTemplateViewModels.Keys.FirstOrDefault(ktvm2 => ktvm2.TemplateViewModel == item);
                            if (ktvm != null && _knownTemplateViewModels.ContainsKey(ktvm))
                                _knownTemplateViewModels.Remove(ktvm);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    Debug.Log(e.OldItems);
                    Debug.Log(e.NewItems);
                    // A reset re-reads the collection and rebuilds its templates up to the current
                    // amount.
                    DestroyAllTemplates();
                    _knownTemplateViewModels.Clear();
                    // Every item is re-added at its new position; for example, 12 items with a
                    // limit of 10 recreates indexes 0 to 9 and leaves 10 and 11 unloaded.
                    var resetItems = viewModelCollectionValue.Cast<object>().ToList();
                    for (var i = 0; i < resetItems.Count; i++)
                    {
                        AddKnownTemplate(resetItems[i], i);
                    }
                    InstantiateLoadedTemplates();
                    break;
                default:
                    // Any action other than Add, Remove or Reset throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void BindCollection()
        {
            var size = viewModel.GetType();

            string endpointWithMultiSelectorStripped;

            // Strips any indexer part from the endpoint before looking up the property, then
            // throws if the property is missing, null or not enumerable.
            AbstractMemberBinding.ParseEndPointReference(this.viewModelPropertyName, out endpointWithMultiSelectorStripped, out string indexer);
            PropertyInfo collectionProperty = size.GetProperty(endpointWithMultiSelectorStripped);

            if (collectionProperty == null)
            {
                throw new ApplicationException("Expected property " + this.viewModelPropertyName +
                                               ", but it wasn't found on type " +
                                               size + ".");
            }

            var propertyValue = collectionProperty.GetValue(viewModel, null);

            if (propertyValue == null)
                throw new ApplicationException("Cannot bind to null property in view: " + this.viewModelPropertyName);

            if (!(propertyValue is IEnumerable))
                throw new ApplicationException("Property " + this.viewModelPropertyName +
                                               " is not a collection and cannot be used to bind collections.");

            viewModelCollectionValue = (IEnumerable)propertyValue;

            // Positions follow enumeration order; a repeated reference keeps only its first index,
            // because AddKnownTemplate skips keys it already has.
            var viewModels = viewModelCollectionValue.Cast<object>().ToList();
            for (var i = 0; i < viewModels.Count; i++)
            {
                var obj = viewModels[i];
                AddKnownTemplate(obj, i);
            }

            var notifyCollectionChanged = viewModelCollectionValue as INotifyCollectionChanged;
            if (notifyCollectionChanged != null)
                notifyCollectionChanged.CollectionChanged += Collection_CollectionChanged;

            if (_isStart)
            {
                _currentLoadedAmount = _minStartLoadAmount;
                _isStart = false;
            }

            // Because unbinding cleared the dictionary, all items are unloaded at this point, so
            // any non-empty collection triggers instantiation.
            if (_knownTemplateViewModels.Count(tvm => !tvm.Value) > 0)
            {
                InstantiateLoadedTemplates();
            }
        }

        private void UnbindCollection()
        {
            // Templates are destroyed before their flags are cleared, and the change handler is
            // removed so a discarded collection no longer drives this binding.
            DestroyAllTemplates();
            _knownTemplateViewModels.Clear();
            
            if (viewModelCollectionValue != null)
            {
                var notifyCollectionChanged = viewModelCollectionValue as INotifyCollectionChanged;
                if (notifyCollectionChanged != null)
                {
                    notifyCollectionChanged.CollectionChanged -= Collection_CollectionChanged;
                }
                viewModelCollectionValue = null;
            }
        }

        private void RebindCollection()
        {
            UnbindCollection();
            BindCollection();
        }

        private void AddKnownTemplate(object templateViewModel)
        {
            AddKnownTemplate(templateViewModel, 0);
        }
        
        private void AddKnownTemplate(object templateViewModel, int index)
        {
            var ktvm = new TemplateViewModelIndex(templateViewModel, index);
            // An existing key keeps its loaded flag, so re-adding a known item never schedules a
            // second template.
            if (!_knownTemplateViewModels.ContainsKey(ktvm))
                _knownTemplateViewModels.Add(ktvm, false);
        }

        private void LoadMoreTemplates()
        {   
            // With both amounts at 5, for example, the first press raises the limit from 5 to 10
            // and loads indexes 5 to 9.
            _currentLoadedAmount += _loadMoreAmount;
            InstantiateLoadedTemplates();
        }

        private void InstantiateLoadedTemplates()
        {
            // Selects items that are unloaded and below the limit; they are created in dictionary
            // enumeration order, not sorted by Index.
            var templatesNeededToLoad = _knownTemplateViewModels.Where(ktvm => !ktvm.Value && ktvm.Key.Index < _currentLoadedAmount).ToList();

            var functions = new List<Func<IPromise>>();

            // If any selected item has an index of 0 or below, a 0.7 second wait is queued first,
            // so a page that starts at the top pauses before its first template.
            if (templatesNeededToLoad.Count(tntl => tntl.Key.Index <= 0) > 0)
            {
                functions.Add(WaitFor(0.7f));
            }
            
            bool first = true;
            foreach (var ktvm in templatesNeededToLoad)
            {
                // The first template waits 0 seconds and each later one 0.25, so ten templates
                // take about 2.25 seconds after any initial wait.
                functions.Add(PrepInstantiateTemplate(ktvm.Key, first ? 0 : 0.25f));
                    
                first = false;
                // Flags are set now, before the delayed creation runs, so a second call while the
                // sequence is still running does not queue the same item again.
                _knownTemplateViewModels[ktvm.Key] = true;
            }
            
            if (_loadMoreButton != null)
            {
                // The load-more panel is hidden while templates are being created.
                _loadMoreButton.transform.parent.gameObject.SetActive(false);
            }

            RSG.Promise.Sequence(functions).Done(() =>
            {
                // The panel comes back only if items remain beyond the limit and this call queued
                // something; for example, 12 known items with a limit of 10 shows it, and a limit
                // of 15 keeps it hidden.
                if (_currentLoadedAmount < _knownTemplateViewModels.Count && _loadMoreButton != null && templatesNeededToLoad.Count > 0) 
                {
                    _loadMoreButton.transform.parent.gameObject.SetActive(true);
                }
            });
        }

        /// <summary>
        /// Each factory creates its own timer only when the sequence reaches it, runs it through
        /// PromiseTimerRunner, and stops it once the wait resolves.
        /// </summary>
        private Func<IPromise> WaitFor(float amount)
        {
            return () =>
            {
                var instantiateTemplatePromiseTimer = new PromiseTimer();

                PromiseTimerRunner.Run(instantiateTemplatePromiseTimer);
                return instantiateTemplatePromiseTimer.WaitFor(amount).Then(() =>
                {
                    PromiseTimerRunner.Stop(instantiateTemplatePromiseTimer);
                });
            };
        }
        
        private Func<IPromise> PrepInstantiateTemplate(TemplateViewModelIndex templateViewModelIndex, float waitTime)
        {
            return () =>
            {
                var instantiateTemplatePromiseTimer = new PromiseTimer();


                PromiseTimerRunner.Run(instantiateTemplatePromiseTimer);
                return instantiateTemplatePromiseTimer.WaitFor(waitTime).Then(() =>
                {
                    PromiseTimerRunner.Stop(instantiateTemplatePromiseTimer);

                    // The flag is checked again after the delay; an unbind in the meantime clears
                    // the dictionary, and the template is then skipped.
                    bool isLoaded;
                    if (_knownTemplateViewModels.TryGetValue(templateViewModelIndex, out isLoaded) && isLoaded)
                    {
                        // Passes childCount - 1 as the position; after each creation the load-more
                        // button's parent is moved to last sibling, which keeps the panel at the
                        // end.
                        InstantiateTemplate(templateViewModelIndex.TemplateViewModel, transform.childCount - 1);
                    }

                    if (_loadMoreButton != null)
                    {
                        _loadMoreButton.transform.parent.SetAsLastSibling();
                    }
                });
            };
        }
    }
}
