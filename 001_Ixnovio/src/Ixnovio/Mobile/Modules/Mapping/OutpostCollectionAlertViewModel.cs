using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Libraries.Advertisements;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Rune;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    ///     View Model for the outpost collection alert that will play up once the player completed the transfer a max number
    ///     of resources
    /// </summary>
    [Binding]
    public class OutpostCollectionAlertViewModel: ViewModel
    {
        private readonly IPlayerBuildingsProvider _playerBuildingsProvider;
        private readonly IAdProvider _adProvider;
        private readonly ICountLerpController _countLerpController;
        private readonly ITextProvider _textProvider;
        private readonly IDialogService _dialogService;
        private readonly MappingStateSignal _mappingStateSignal;

        private List<MapEntity> _playerOutposts;

        private int _woodAmount;
        private int _stoneAmount;

        private bool _hasCollected;

        #region Constructors

        /// <summary>
        ///     Construct the view model with some of the services
        /// </summary>
        /// <param name="playerBuildingsProvider"></param>
        /// <param name="mappingStateSignal"></param>
        [Inject]
        public OutpostCollectionAlertViewModel(IPlayerBuildingsProvider playerBuildingsProvider, MappingStateSignal mappingStateSignal, IAdProvider adProvider, ICountLerpController countLerpController, ITextProvider textProvider, IDialogService dialogService)
        {
            _playerBuildingsProvider = playerBuildingsProvider;
            _mappingStateSignal = mappingStateSignal;
            _adProvider = adProvider;
            _countLerpController = countLerpController;
            _textProvider = textProvider;
            _dialogService = dialogService;
        }

        #endregion

        #region Setup

        /// <summary>
        ///     Setup the alert with the data about the outposts that need to be collected
        /// </summary>
        /// <param name="outposts"></param>
        public void Setup(IEnumerable<MapEntity> outposts)
        {
            // Totals are reset first, so calling Setup again for a new alert does not add onto the
            // previous alert's amounts.
            WoodAmount = 0;
            StoneAmount = 0;

            _playerOutposts = outposts.ToList();

            // Only lumber mill and quarry outposts count; any other building type is listed but
            // adds nothing. For example, lumber mills holding 30 and 20 plus a quarry holding 15
            // give WoodAmount 50 and StoneAmount 15.
            foreach (var outpost in outposts)
            {
                if (outpost.BuildingType == BuildingTypeEnum.LumberMillOutpost)
                {
                    WoodAmount += outpost.BuildingResource.ResourceValue;
                }
                else if (outpost.BuildingType == BuildingTypeEnum.StoneQuarryOutpost)
                {
                    StoneAmount += outpost.BuildingResource.ResourceValue;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        ///     The amount of wood that was collected from the outposts
        /// </summary>
        [Binding]
        public int WoodAmount
        {
            get { return _woodAmount; }
            set
            {
                _woodAmount = value;
                OnPropertyChanged("WoodAmount");
            }
        }

        /// <summary>
        ///     The amount of stone that was collected from the outposts
        /// </summary>
        [Binding]
        public int StoneAmount
        {
            get { return _stoneAmount; }
            set
            {
                _stoneAmount = value;
                OnPropertyChanged("StoneAmount");
            }
        }

        /// <summary>
        ///     Immediately disable UI buttons once one has been pressed
        /// </summary>
        [Binding]
        public bool HasCollected
        {
            get { return _hasCollected; }
            set
            {
                // Skips the change notification when the value is unchanged, so bound buttons are
                // not refreshed for nothing.
                if (_hasCollected == value) return;

                _hasCollected = value;
                OnPropertyChanged("HasCollected");
            }
        }

        #endregion

        #region Commands

        /// <summary>
        ///     Collect the rewards from all the outposts without boost
        /// </summary>
        [Binding]
        public void CollectAllOutposts()
        {
            // HasCollected guards both collect commands against repeated taps; it stays true until
            // the alert finishes closing.
            if (HasCollected) return;
            HasCollected = true;

            // The server request is not awaited. If it fails, the failure is only logged, and the
            // count-down and close still happen.
            _playerBuildingsProvider.CollectAllOutposts().Catch(ex =>
            {
                Log.Exception(ex.Message, "OutpostCollectionAlertViewModel.CollectAllOutposts() - PlayerBuildingsProvider.CollectAllOutposts() Failed");
            }).Done();
            
            // Both totals animate from their current value down to zero over 0.5 seconds.
            IPromise counter = _countLerpController.CountTo(val => { WoodAmount = val; }, WoodAmount, 0, 0.5f);
            IPromise counter2 = _countLerpController.CountTo(val => { StoneAmount = val; }, StoneAmount, 0, 0.5f);

            // Finally runs whether the counters resolve or reject. So the alert always closes and
            // the guard is always cleared.
            Promise.All(counter, counter2).Finally(() =>
            {
                _mappingStateSignal.Fire(MappingState.Default);
                HasCollected = false;
            }).Done();
        }

        /// <summary>
        ///     Watch an ad to gain a boosted amount of the collected resources
        /// </summary>
        [Binding]
        public void WatchAd()
        {
            if (HasCollected) return;
            HasCollected = true;

            _adProvider.HasAdReady().Done(hasAdReady =>
            {
                if (hasAdReady)
                {
                    // The Catch turns a failed boost request into an empty AdInstance, so the
                    // chain still reaches Finally.
                    _playerBuildingsProvider.BoostCollectAllOutposts().Catch(ex =>
                    {
                        Log.Exception(ex.ToString(), "TaxCollectionAlertViewModel.WatchAd() - Failed to boost tax collection!");
                        return new AdInstance();

                    }).Then(adInstance =>
                    {
                        // An instance with no id skips the ad and resolves at once.
                        if (!string.IsNullOrEmpty(adInstance.AdInstanceId))
                        {
                            return _adProvider.ShowAd(adInstance.AdInstanceId);
                        }
                        return Promise.Resolved();
                    }).Catch(ex =>
                    {
                        Log.Exception(ex.ToString(), "TaxCollectionAlertViewModel.WatchAd() - Failed to watch ad for boost tax collection!");
                    }).Finally(() =>
                    {
                        _mappingStateSignal.Fire(MappingState.Default);
                        HasCollected = false;
                    }).Done();

                    // The count-down starts straight away and does not wait for the boost request
                    // or the ad.
                    _countLerpController.CountTo(val => { WoodAmount = val; }, WoodAmount, 0, 0.5f).Done();
                    _countLerpController.CountTo(val => { StoneAmount = val; }, StoneAmount, 0, 0.5f).Done();
                }
                else
                {
                    // Clearing the guard before the dialog lets the player tap again, or collect
                    // without the boost.
                    HasCollected = false;

                    // Show no ads available dialog
                    _textProvider.GetText("AdNotReady")
                                 .Done(adNotReadyText => {
                                     _dialogService.ShowText(adNotReadyText, 1.0f, Color.red, false);
                                 }, ex =>
                                 {
                                     // This fallback text is used when the localised text cannot
                                     // be fetched.
                                     _dialogService.ShowText("Ad not ready!", 1.0f, Color.red, false);
                                 });
                }
            }, ex =>
            {
                // A failed readiness check is treated the same as "no ad ready".
                Log.Exception(ex.Message, "OutpostCollectionAlertViewModel.WatchAd() - AdProvider.HasAdReady() Failed!");
                HasCollected = false;

                // Show no ads available dialog
                _textProvider.GetText("AdNotReady")
                             .Done(adNotReadyText => {
                                 _dialogService.ShowText(adNotReadyText, 1.0f, Color.red, false);
                             }, ex2 =>
                             {
                                 _dialogService.ShowText("Ad not ready!", 1.0f, Color.red, false);
                             });
            });
        }

        /// <summary>
        ///     Close the alert
        /// </summary>
        [Binding]
        public void OnExitButtonClicked()
        {
            _mappingStateSignal.Fire(MappingState.Default);
        }

        #endregion
    }
}
