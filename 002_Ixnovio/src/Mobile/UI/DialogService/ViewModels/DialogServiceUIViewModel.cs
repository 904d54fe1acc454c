using RSG;
using Ixnovio.Extensions;

namespace Ixnovio.Mobile.UI.DialogService.ViewModels
{
    [UnityWeld.Binding.Binding]
    public class DialogServiceUIViewModel : MainViewModel
    {

        // * We do this to force the view stack to only reload ONCE on start instead of each time something is added
        bool _canUpdateActiveViews = true;

        private ViewModel[] _activeViews = new ViewModel[0];
        [UnityWeld.Binding.Binding]
        public override ViewModel[] ActiveViews
        {
            get
            {
                if (_activeViews == null)
                {
                    _activeViews = new ViewModel[0];
                }

                return _activeViews;
            }
            set
            {
                // Compares by reference, so assigning a new array with the same contents still
                // notifies.
                if (_activeViews == value) return;
                
                _activeViews = value;

                if (_canUpdateActiveViews)
                {
                    OnPropertyChanged("ActiveViews");
                }
            }
        }

        private bool _alertViewExiting = false;

        [UnityWeld.Binding.Binding]
        public bool AlertViewExiting
        {
            set
            {
                _alertViewExiting = value;
                OnPropertyChanged("AlertViewExiting");
            }
            get { return _alertViewExiting; }
        }

        /// <summary>
        /// Order matters: the first assignment notifies with an alert view present, the flag is
        /// then cleared, and the empty array is stored without notifying.
        /// </summary>
        void Awake()
        {
            // * New dialog service should be instantiated in an enabled state
            // * New dialog service gets added to active views and then removed to reload the view stack ONCE
            // * At the end of all this, the dialog service is enabled with no new views and the view stack is blank
            // * Finally we update the view stack to start listening for new views

            ActiveViews = new ViewModel[] { new AlertViewModel() };
            _canUpdateActiveViews = false;
            ActiveViews = new ViewModel[0];

            // The canvas stays hidden for 0.25 s while the view stack settles, then notification
            // is turned back on.
            var canvas = gameObject.GetComponent<UnityEngine.Canvas>();
            canvas.enabled = false;

            var promiseTimer = new PromiseTimer().Run();
            promiseTimer
                .WaitFor(0.25f)
                .Then(() => promiseTimer.Stop())
                .Done(() =>
                {
                    canvas.enabled = true;
                    _canUpdateActiveViews = true;
                });
        }

        /// <summary>
        /// Child view models are created on first access and kept for the life of this object.
        /// </summary>
        private PopupTextViewModel _popupTextViewModel;
        [UnityWeld.Binding.Binding]
        public PopupTextViewModel PopupTextViewModel
        {
            get
            {
                if (_popupTextViewModel == null)
                {
                    _popupTextViewModel = new PopupTextViewModel();
                }
                
                return _popupTextViewModel;
            }
            
        }

        private CharacterTextViewModel _characterTextViewModel;
        [UnityWeld.Binding.Binding]
        public CharacterTextViewModel CharacterTextViewModel
        {
            get
            {
                if (_characterTextViewModel == null)
                {
                    _characterTextViewModel = new CharacterTextViewModel();
                }
                
                return _characterTextViewModel;
            }
            
        }

        private AchievementViewModel _achievementViewModel;
        [UnityWeld.Binding.Binding]
        public AchievementViewModel AchievementViewModel
        {
            get
            {
                if (_achievementViewModel == null)
                {
                    _achievementViewModel = new AchievementViewModel();
                }
                
                return _achievementViewModel;
            }
        }

    }
}
