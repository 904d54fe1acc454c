using System.Collections.Generic;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Button that opens the outposts list and carries an alert badge for outposts that are built
    /// or full.
    /// </summary>
    [Binding]
    public class OutpostsButtonViewModel : ViewModel
    {
        private readonly BaseViewStateSignal _baseViewStateSignal;
        private readonly AlertIconViewModel.Factory _alertIconViewModelFactory;
        private AlertIconViewModel _outpostsButtonAlertIcon;
        private bool _alertIconActive;

        [Inject]
        public OutpostsButtonViewModel(BaseViewStateSignal baseViewStateSignal, AlertIconViewModel.Factory alertIconViewModelFactory)
        {
            _baseViewStateSignal = baseViewStateSignal;
            _alertIconViewModelFactory = alertIconViewModelFactory;
        }

        [Binding]
        public AlertIconViewModel OutpostsButtonAlertIcon
        {
            // Created on first read, so the factory runs once whichever reads it first.
            get
            {
                if (_outpostsButtonAlertIcon == null)
                {
                    _outpostsButtonAlertIcon = _alertIconViewModelFactory.Create(new List<AlertTypeEnum>
                    {
                        AlertTypeEnum.OutpostConstructionComplete,
                        AlertTypeEnum.OutpostAtMaximumCapacity
                    });
                }

                return _outpostsButtonAlertIcon;
            }
        }

        [Binding]
        public void OnOutpostsButtonPressed()
        {
            _baseViewStateSignal.Fire(BaseViewState.Outposts);
        }

        /// <summary>
        /// Forwarded to the badge as ParentOverride (the tutorial lights it); no change
        /// notification of its own.
        /// </summary>
        public bool AlertIconActive
        {
            get => _alertIconActive;
            set
            {
                _alertIconActive = value;
                OutpostsButtonAlertIcon.ParentOverride = AlertIconActive;
            }
        }
    }
}
