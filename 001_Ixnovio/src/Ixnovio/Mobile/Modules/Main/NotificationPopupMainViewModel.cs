/*
 * Host for notification popups, such as the battle and looting lists, which remove themselves
 * through this host. It holds the visible popup view models in a bindable array that Awake resets
 * to empty. The setter notifies only when a new array instance is assigned.
 */
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    
    [Binding]
    public class NotificationPopupMainViewModel : MainViewModel
    {
        private ViewModel[] _activeViews = new ViewModel[0];

        public NotificationPopupMainViewModel() {
        }

        private void Awake() {
            // Resets the array to empty when the object wakes, so popups shown earlier do not stay
            // on screen.
            ActiveViews = new ViewModel[0];
        }

        [Binding]
        public override ViewModel[] ActiveViews {
            get {
                return _activeViews;
            }
            set {
                // This compares references only, so editing the current array in place raises no
                // change event.
                if (_activeViews == value) {
                    return;
                }

                _activeViews = value;
                OnPropertyChanged("ActiveViews");
            }
        }
    }

}
