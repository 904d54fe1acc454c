using System.ComponentModel;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// Sits on the canvas of the main UI's menu collection binding and switches that canvas's
    /// raycaster on only while the main UI shows views, so that taps on an empty UI reach the
    /// world below.
    /// </summary>
    public class MainUIViewModelMenuCollectionBindingRaycasterHandler : MonoBehaviour
    {
        [SerializeField]
        private Behaviour _raycaster;

        private MainUIViewModel _mainUIViewModel;

        [Inject]
        public void Inject(MainUIViewModel mainUIViewModel)
        {
            _mainUIViewModel = mainUIViewModel;
            _mainUIViewModel.PropertyChanged += MainUIViewModelOnPropertyChanged;
            UpdateRaycaster();
        }

        private void OnDestroy()
        {
            if (_mainUIViewModel != null)
            {
                _mainUIViewModel.PropertyChanged -= MainUIViewModelOnPropertyChanged;
            }
        }

        private void MainUIViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActiveViews")
            {
                UpdateRaycaster();
            }
        }

        private void UpdateRaycaster()
        {
            if (_raycaster != null)
            {
                _raycaster.enabled = _mainUIViewModel.ActiveViews != null && _mainUIViewModel.ActiveViews.Length > 0;
            }
        }
    }
}
