/*
 * Main UI host view model that shows the current active child views through a bindable array.
 * Awake sets the array to empty before anything else. The setter notifies only when a different
 * array instance is assigned, so callers must assign a new array rather than edit the current one.
 */
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    
    [Binding]
    public class MainUIViewModel : MainViewModel
    {
        public Transform TemplateTransform;

        private ViewModel[] _activeViews = new ViewModel[0];

        public MainUIViewModel() {
        }

        private void Awake() {
            // Assigning a new empty array raises a notification, so bindings begin from an empty
            // state.
            ActiveViews = new ViewModel[0];
        }

        [Binding]
        public override ViewModel[] ActiveViews {
            get {
                return _activeViews;
            }
            set {
                // This is a reference check: changing elements inside the current array and
                // assigning it again raises nothing.
                if (_activeViews == value) {
                    return;
                }

                _activeViews = value;
                OnPropertyChanged("ActiveViews");
            }
        }
    }

}
