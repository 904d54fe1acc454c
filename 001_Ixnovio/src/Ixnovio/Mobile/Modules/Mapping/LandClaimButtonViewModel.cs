/*
 * Backs a bindable land-claim button whose active state combines four inputs: vacancy counts
 * pushed from the buildings provider, a tile-ready flag, a tutorial flag and a manual override.
 * The constructor subscribes to the provider's vacancy events, and every setter raises a change
 * for LandClaimButtonActive so the bound view re-reads the combined condition. An active press
 * fires BeforeLandClaim, fetches a title and message (with built-in fallbacks if lookup fails),
 * shows an alert, and then switches the mapping state by whether the player has a Great Hall. An
 * inactive press only shows a short red notice.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [UnityWeld.Binding.Binding]
    public class LandClaimButtonViewModel : ViewModel
    {
        
        private ILandClaimer _landClaimer;
        private ITextProvider _textProvider;
        private IPlayerBuildingsProvider _playerBuildingsProvider;
        private IDialogService _dialogService;
        private IGreatHallProvider _greatHallProvider;
        private MappingStateSignal _mappingStateSignal;

        /// <summary>
        /// Both counts start at 0 and change only through the provider events, so until the first
        /// event arrives the button reads as inactive, because 0 &lt; 0 is false.
        /// </summary>
        private int _curVacancyCount;
        private int _maxVacancyCount;
        
        /// <summary>
        /// The manual override starts true, so by default only the other three conditions decide.
        /// </summary>
        private bool _landClaimButtonActive = true;
        private bool _tileReady = false;
        private bool _showingNewLandClaimTutorial = false;

        [Inject]
        public LandClaimButtonViewModel(ILandClaimer landClaimer, ITextProvider textProvider, IDialogService dialogService, 
            IPlayerBuildingsProvider playerBuildingsProvider,
            IGreatHallProvider greatHallProvider,
            MappingStateSignal mappingStateSignal)
        {
            _landClaimer = landClaimer;
            _textProvider = textProvider;
            _dialogService = dialogService;
            _playerBuildingsProvider = playerBuildingsProvider;
            _greatHallProvider = greatHallProvider;
            _mappingStateSignal = mappingStateSignal;

            // The provider pushes new counts through these events; nothing here reads initial
            // values, so the counts stay 0 until an event fires.
            _playerBuildingsProvider.OnMaxVacanciesChange += PlayerBuildingsProviderOnMaxVacanciesChange;
            _playerBuildingsProvider.OnCurrentVacancyCountChange += PlayerBuildingsProviderOnCurrentVacancyCountChange;
        }

        [UnityWeld.Binding.Binding]
        public int CurVacancyCount
        {
            get { return _curVacancyCount; }
            private set
            {
                _curVacancyCount = value;
                OnPropertyChanged("CurVacancyCount");
                // The active state depends on this count, so its binding is refreshed too.
                OnPropertyChanged("LandClaimButtonActive");
            }
        }

        [UnityWeld.Binding.Binding]
        public int MaxVacancyCount
        {
            get { return _maxVacancyCount; }
            private set
            {
                _maxVacancyCount = value;
                OnPropertyChanged("MaxVacancyCount");
                OnPropertyChanged("LandClaimButtonActive");
            }
        }

        public bool TileReady
        {
            get { return _tileReady; }
            set
            {
                _tileReady = value;
                OnPropertyChanged("LandClaimButtonActive");
            }
        }
        
        public bool ShowingNewLandClaimTutorial
        {
            get { return _showingNewLandClaimTutorial; }
            set
            {
                _showingNewLandClaimTutorial = value;
                OnPropertyChanged("LandClaimButtonActive");
            }
        }
        
        [UnityWeld.Binding.Binding]
        public bool LandClaimButtonActive
        {
            // All four conditions must hold: for example, 2 of 3 vacancies used, a ready tile, no
            // tutorial and the override true gives true, while 3 of 3 gives false whatever the
            // rest are. The setter changes only the override, so reading this back after setting
            // true can still give false.
            get { return CurVacancyCount < MaxVacancyCount && _landClaimButtonActive && TileReady && !ShowingNewLandClaimTutorial; }
            set
            {
                _landClaimButtonActive = value;
                OnPropertyChanged("LandClaimButtonActive");
            }
        }

        [UnityWeld.Binding.Binding]
        public void OnLandClaimButtonPressed()
        {
            
            if (LandClaimButtonActive)
            {
                // Fired before the text lookup and dialog, so the map is already in its pre-claim
                // state while the alert shows.
                _mappingStateSignal.Fire(MappingState.BeforeLandClaim);
                
                _textProvider.GetText("ClaimLand", "ClaimLandInfo")
                    .Catch(ex =>
                    {
                        return new List<string>(new string[]
                        {
                            "Claim Land",
                            "You are about to claim land on Atlas! You can only purchase land that you are physically near."
                        });

                    })
                    .Then(messages =>
                    {
                        return _dialogService.DisplayAlert(messages[0], messages[1], true);
                    }).Done(selection =>
                    {
                        // The selection value is ignored, so any resolved alert continues to the
                        // building state; errors anywhere in the chain are only logged.
                        TransistionToBuildingState();
                    },ex =>
                    {
                        Debug.Log(ex);
                    });
            }
            else
            {
                // Shows the looked-up text, or the fallback if lookup fails, in red.
                _textProvider.GetText("NoMoreLandClaims")
                    .Catch(ex => "No more land claims! Earn more by upgrading your Great Hall.")
                    .Done(text => { _dialogService.ShowText(text, 1.3f, Color.red); });
            }
        }

        /// <summary>
        /// A player without a Great Hall must place one first, by placing a level 1 base; otherwise
        /// the build menu opens.
        /// </summary>
        private void TransistionToBuildingState()
        {
            _greatHallProvider.PlayerHasGreatHall().Done(hasGreatHall =>
            {
                if (!hasGreatHall)
                {
                    var buildingType = new BuildingTypeEntry{BuildingType = Ixnovio.Communication.Protobuf.BuildingTypeEnum.Base,
                        SampleBuilding = new MapEntity {BuildingLevel = 1, BuildingType = Ixnovio.Communication.Protobuf.BuildingTypeEnum.Base}
                    };

                    // Set before LandClaim fires, so whatever handles that state already finds a
                    // level 1 Base as the outpost to build.
                    _landClaimer.OutpostToBuild = buildingType;
                    _mappingStateSignal.Fire(MappingState.LandClaim);
                }
                else
                {
                    _mappingStateSignal.Fire(MappingState.MapBuildMenu);
                }
            });
        }
        
        /// <summary>
        /// Routes through the private setter so each pushed count also raises the property
        /// notifications.
        /// </summary>
        private void PlayerBuildingsProviderOnCurrentVacancyCountChange(int newCount)
        {
            CurVacancyCount = newCount;
        }

        private void PlayerBuildingsProviderOnMaxVacanciesChange(int newCount)
        {
            MaxVacancyCount = newCount;
        }
    }
}
