using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Battle;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.StateMachine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Result screen after a battle: the outcome, the stars copied from the battle HUD and the
    /// resources won. Continue leaves for the map (or, in the tutorial, back to the own base).
    /// </summary>
    [Binding]
    public class VictoryViewModel : BattleStarsViewModel
    {
        private readonly BaseViewStateSignal _baseViewStateSignal;
        private readonly GameStateSignal _gameStateSignal;
        private readonly ResourceCellViewModel.Factory _resourceCellViewModelFactory;
        private readonly LoadingScreenViewModel _loadingScreenViewModel;
        private BattleOutcome _battleOutcome;
        private ObservableList<ResourceCellViewModel> _wonResources = new ObservableList<ResourceCellViewModel>();

        [Inject]
        public VictoryViewModel(
            BaseViewStateSignal baseViewStateSignal,
            GameStateSignal gameStateSignal,
            ResourceCellViewModel.Factory resourceCellViewModelFactory,
            LoadingScreenViewModel loadingScreenViewModel)
        {
            _baseViewStateSignal = baseViewStateSignal;
            _gameStateSignal = gameStateSignal;
            _resourceCellViewModelFactory = resourceCellViewModelFactory;
            _loadingScreenViewModel = loadingScreenViewModel;
        }

        [Binding]
        public BattleOutcome BattleOutcome => _battleOutcome;

        /// <summary>
        /// One star or more counts as a victory.
        /// </summary>
        [Binding]
        public bool IsVictory => _battleOutcome == BattleOutcome.OneStarVictory
                                 || _battleOutcome == BattleOutcome.TwoStarVictory
                                 || _battleOutcome == BattleOutcome.ThreeStarVictory;

        [Binding]
        public ObservableList<ResourceCellViewModel> WonResources
        {
            get => _wonResources;
            set
            {
                _wonResources = value;
                OnPropertyChanged(nameof(WonResources));
            }
        }

        public void SetVictoryStatus(BattleOutcome battleOutcome)
        {
            _battleOutcome = battleOutcome;
            OnPropertyChanged(nameof(BattleOutcome));
            OnPropertyChanged(nameof(IsVictory));
        }

        /// <summary>
        /// Shows the outcome and one cell per resource won, for example {Wood: 120, Stone: 0} gives
        /// two cells.
        /// </summary>
        public void Populate(BattleOutcome battleOutcome, IDictionary<ItemTypeEnum, int> resourcesWon)
        {
            SetVictoryStatus(battleOutcome);
            WonResources = resourcesWon.Select(resourceWon =>
            {
                ResourceCellViewModel cell = _resourceCellViewModelFactory.Create();
                cell.ResourceType = resourceWon.Key;
                cell.SetQuantity(resourceWon.Value);
                return cell;
            }).ToObservableList();
        }

        public override void ResetView()
        {
            base.ResetView();
            SetVictoryStatus(BattleOutcome.Unknown);
            WonResources.Clear();
        }

        /// <summary>
        /// After a real battle the base screen sits in Victory and the player goes back to the
        /// map; the tutorial's result state returns to the player's own base instead.
        /// </summary>
        [Binding]
        public void OnContinueButtonPressed()
        {
            if (_baseViewStateSignal.CurrentState == BaseViewState.Victory)
            {
                _loadingScreenViewModel.BackgroundArt = LoadingScreenArtType.MapView;
                _gameStateSignal.Fire(GameState.MappingView);
            }
            else
            {
                _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
            }
        }
    }
}
