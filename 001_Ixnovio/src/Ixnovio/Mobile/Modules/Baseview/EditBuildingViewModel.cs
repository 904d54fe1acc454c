using System;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Panel of the building being edited: its name, level and rune cost, and the row of buttons
    /// the editing base allows for it (SetButtons). Upgrade and info open their screens; the fun,
    /// rotate and rune buttons raise events that BuildingControllerEditingBase handles.
    /// </summary>
    [Binding]
    public class EditBuildingViewModel : ViewModel
    {
        public enum EditBuildingButtonType
        {
            Upgrade,
            Info,
            Fun,
            Rotate,
            RuneComplete
        }

        /// <summary>
        /// One button of the row; pressing it runs the panel's handler of its type.
        /// </summary>
        [Binding]
        public class EditBuildingButton : ViewModel
        {
            private readonly Action _onPressed;

            public EditBuildingButton(EditBuildingButtonType buttonType, Action onPressed)
            {
                ButtonType = buttonType;
                _onPressed = onPressed;
            }

            [Binding]
            public EditBuildingButtonType ButtonType { get; }

            [Binding]
            public void OnButtonPressed()
            {
                _onPressed();
            }
        }

        public event Action OnFunButtonClickedEvent;
        public event Action OnRotateButtonClickedEvent;
        public event Action OnRuneCompleteClickedEvent;

        private readonly BaseViewStateSignal _baseViewStateSignal;
        private ObservableList<EditBuildingButton> _editBuildingButtons = new ObservableList<EditBuildingButton>();
        private ParcelBuildingTypeEnum _parcelBuildingType;
        private string _buildingName;
        private int _buildingLevel;
        private int _runeCost;
        private bool _editNewBuilding;

        [Inject]
        public EditBuildingViewModel(BaseViewStateSignal baseViewStateSignal)
        {
            _baseViewStateSignal = baseViewStateSignal;
        }

        [Binding]
        public ObservableList<EditBuildingButton> EditBuildingButtons
        {
            get => _editBuildingButtons;
            set
            {
                _editBuildingButtons = value;
                OnPropertyChanged(nameof(EditBuildingButtons));
            }
        }

        /// <summary>
        /// Type of the edited building; the fun button's sprite is picked from it.
        /// </summary>
        [Binding]
        public ParcelBuildingTypeEnum ParcelBuildingType
        {
            get => _parcelBuildingType;
            set
            {
                _parcelBuildingType = value;
                OnPropertyChanged(nameof(ParcelBuildingType));
            }
        }

        [Binding]
        public string BuildingName
        {
            get => _buildingName;
            set
            {
                _buildingName = value;
                OnPropertyChanged(nameof(BuildingName));
            }
        }

        [Binding]
        public int BuildingLevel
        {
            get => _buildingLevel;
            set
            {
                _buildingLevel = value;
                OnPropertyChanged(nameof(BuildingLevel));
            }
        }

        /// <summary>
        /// Runes that finish the construction now.
        /// </summary>
        [Binding]
        public int RuneCost
        {
            get => _runeCost;
            set
            {
                _runeCost = value;
                OnPropertyChanged(nameof(RuneCost));
            }
        }

        /// <summary>
        /// True while a new building is being placed, which shows no name or level.
        /// </summary>
        [Binding]
        public bool EditNewBuilding
        {
            get => _editNewBuilding;
            set
            {
                _editNewBuilding = value;
                OnPropertyChanged(nameof(EditNewBuilding));
            }
        }

        /// <summary>
        /// Rebuilds the button row in a fixed order, leaving out the buttons switched off: for
        /// example (Barracks, false, true, true, true, false) gives info, fun and rotate.
        /// </summary>
        public void SetButtons(ParcelBuildingTypeEnum parcelBuildingType, bool upgradeButton, bool infoButton, bool funButton, bool rotateButton, bool runeCompleteButton)
        {
            ParcelBuildingType = parcelBuildingType;

            EditBuildingButtons.Clear();
            if (upgradeButton)
            {
                EditBuildingButtons.Add(new EditBuildingButton(EditBuildingButtonType.Upgrade, OnUpgradeButtonPressed));
            }
            if (infoButton)
            {
                EditBuildingButtons.Add(new EditBuildingButton(EditBuildingButtonType.Info, OnInfoButtonPressed));
            }
            if (funButton)
            {
                EditBuildingButtons.Add(new EditBuildingButton(EditBuildingButtonType.Fun, OnFunButtonPressed));
            }
            if (rotateButton)
            {
                EditBuildingButtons.Add(new EditBuildingButton(EditBuildingButtonType.Rotate, OnRotateButtonPressed));
            }
            if (runeCompleteButton)
            {
                EditBuildingButtons.Add(new EditBuildingButton(EditBuildingButtonType.RuneComplete, OnRuneCompleteButtonPressed));
            }
        }

        [Binding]
        public void OnUpgradeButtonPressed()
        {
            _baseViewStateSignal.Fire(BaseViewState.Upgrade);
        }

        [Binding]
        public void OnInfoButtonPressed()
        {
            _baseViewStateSignal.Fire(BaseViewState.BuildingInfo);
        }

        [Binding]
        public void OnFunButtonPressed()
        {
            OnFunButtonClickedEvent?.Invoke();
        }

        [Binding]
        public void OnRotateButtonPressed()
        {
            OnRotateButtonClickedEvent?.Invoke();
        }

        [Binding]
        public void OnRuneCompleteButtonPressed()
        {
            OnRuneCompleteClickedEvent?.Invoke();
        }
    }
}
