using System.Collections.Generic;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Button that opens the build menu and carries an alert badge for newly unlocked buildings.
    /// </summary>
    [Binding]
    public class BuildButtonViewModel : ViewModel
    {
        private readonly BaseViewStateSignal _baseViewStateSignal;
        private readonly AlertIconViewModel.Factory _alertIconViewModelFactory;
        private AlertIconViewModel _buildButtonAlertIcon;
        private bool _alertIconActive;

        [Inject]
        public BuildButtonViewModel(BaseViewStateSignal baseViewStateSignal, AlertIconViewModel.Factory alertIconViewModelFactory)
        {
            _baseViewStateSignal = baseViewStateSignal;
            _alertIconViewModelFactory = alertIconViewModelFactory;
        }

        [Binding]
        public AlertIconViewModel BuildButtonAlertIcon
        {
            // Created on first read, so the factory runs once whichever reads it first.
            get
            {
                if (_buildButtonAlertIcon == null)
                {
                    _buildButtonAlertIcon = _alertIconViewModelFactory.Create(new List<AlertTypeEnum>
                    {
                        AlertTypeEnum.TreasuryUnlocked,
                        AlertTypeEnum.LumberYardUnlocked,
                        AlertTypeEnum.StoneStorageUnlocked,
                        AlertTypeEnum.HouseUnlocked,
                        AlertTypeEnum.BarracksUnlocked,
                        AlertTypeEnum.UniversityUnlocked,
                        AlertTypeEnum.TrainingGroundUnlocked,
                        AlertTypeEnum.WallUnlocked,
                        AlertTypeEnum.TurretUnlocked,
                        AlertTypeEnum.MortarUnlocked,
                        AlertTypeEnum.BarrelRocketUnlocked,
                        AlertTypeEnum.SentryPostUnlocked
                    });
                }

                return _buildButtonAlertIcon;
            }
        }

        [Binding]
        public void OnBuildButtonPressed()
        {
            _baseViewStateSignal.Fire(BaseViewState.BuildMenu);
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
                BuildButtonAlertIcon.ParentOverride = AlertIconActive;
            }
        }
    }
}
