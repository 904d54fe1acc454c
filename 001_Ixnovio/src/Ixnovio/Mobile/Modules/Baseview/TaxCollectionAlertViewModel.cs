/*
 * View model for the tax collection alert, where the player either collects the Great Hall tax
 * directly or watches an ad for a boosted collection. Both paths use HasCollected as a busy flag
 * so repeated taps are ignored. Both animate the displayed GoldAmount through the count lerp
 * controller and return to the player base view when they finish. If checking ad availability
 * fails or finds no ad, an "ad not ready" message is shown and the view stays open.
 */
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Api.Poco;
using Ixnovio.Mobile.Libraries.Advertisements;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Binding]
    public class TaxCollectionAlertViewModel : ViewModel
    {

        private readonly IGreatHallProvider _greatHallProvider;
        private readonly BaseViewStateSignal _baseViewStateSignal;
        private readonly IAdProvider _adProvider;
        private readonly ICountLerpController _countLerpController;
        private readonly UI.DialogService.IDialogService _dialogService;
        private readonly UI.ITextProvider _textProvider;

        private int _goldAmount = 0;
        private bool _hasCollected;

        [Inject]
        public TaxCollectionAlertViewModel(IGreatHallProvider greatHallProvider, BaseViewStateSignal baseViewStateSignal, IAdProvider adProvider, ICountLerpController countLerpController, UI.DialogService.IDialogService dialogService, UI.ITextProvider textProvider)
        {
            _greatHallProvider = greatHallProvider;
            _baseViewStateSignal = baseViewStateSignal;
            _countLerpController = countLerpController;
            _adProvider = adProvider;
            _dialogService = dialogService;
            _textProvider = textProvider;
        }

        [Binding]
        public int GoldAmount
        {
            get
            {
                return _goldAmount;
            }
            set
            {
                _goldAmount = value;
                base.OnPropertyChanged("GoldAmount");
            }
        }

        [Binding]
        public bool HasCollected
        {
            get
            {
                return _hasCollected;
            }
            set
            {
                // Bindings are notified only when the value really changes, so clearing a flag
                // that is already cleared raises nothing.
                if (_hasCollected != value)
                {
                    _hasCollected = value;
                    base.OnPropertyChanged("HasCollected");
                }
            }
        }

        [Binding]
        public void CollectTaxes()
        {
            if (HasCollected)
                return;

            HasCollected = true;
            // The server request and the gold animation run side by side. A failed collection is
            // only logged, and the view still returns to the base view once the animation ends.
            _greatHallProvider.CollectTax().Catch((ex) => 
            {
                Common.Log.Exception(ex.ToString(), "TaxCollectionAlertViewModel.CollectTaxes() - Failed to Collect taxes!");
            }).Done();

            // Each value the count reports is written to GoldAmount, starting from the current
            // amount with 0 as the target. Finally fires the state signal whether the count
            // succeeds or fails, but HasCollected is cleared only on success.
            _countLerpController.CountTo((val) => 
            {
                GoldAmount = val;
            }, GoldAmount, 0, 0.5f).Finally(() => 
            {
                _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
            }).Done(() => 
            {
                HasCollected = false;
            });
        }

        [Binding]
        public void WatchAd()
        {
            if (HasCollected)
                return;

            HasCollected = true;
            _adProvider.HasAdReady().Done((hasAdReady)=> 
            {
                if (hasAdReady)
                {
                    //Get Ad instance id
                    _greatHallProvider.BoostCollectTax().Catch((ex) =>
                    {
                        Common.Log.Exception(ex.ToString(), "TaxCollectionAlertViewModel.WatchAd() - Failed to boost tax collection!");
                        // A failed boost request is logged and replaced with a new AdInstance.
                        // This lets the chain go on to the Finally that closes the view and clears
                        // the flag.
                        return new AdInstance();
                    }).Then((adInstance) =>
                    {
                        // An ad is shown only when the instance carries an id. Otherwise a
                        // resolved promise skips straight to the cleanup.
                        if (!string.IsNullOrEmpty(adInstance.AdInstanceId))
                        {
                            //Watch ad
                            return _adProvider.ShowAd(adInstance.AdInstanceId);
                        }
                        return RSG.Promise.Resolved();
                    }).Catch((ex) =>
                    {
                        Common.Log.Exception(ex.ToString(), "TaxCollectionAlertViewModel.WatchAd() - Failed to watch ad for boost tax collection!");
                    }).Finally(() =>
                    {
                        _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
                        HasCollected = false;
                    }).Done();

                    // The gold count starts at the same time as the boost request and does not
                    // wait for the ad to finish.
                    _countLerpController.CountTo((val) =>
                    {
                        GoldAmount = val;
                    }, GoldAmount, 0, 0.5f).Done();
                }
                else
                {   
                    // The flag is cleared here because no Finally runs on this path. The localized
                    // text is requested, and if that lookup fails a fixed English message is shown
                    // in red instead.
                    HasCollected = false;
                    _textProvider.GetText("AdNotReady").Done((adNotReadyText) => 
                   {
                       _dialogService.ShowText(adNotReadyText, 1.0f, Color.red);
                    }, (ex) => 
                    {
                        _dialogService.ShowText("Ad not ready!", 1.0f, Color.red);
                    });
                }
            }, (ex) => 
            {
                // A failure while checking whether an ad is ready is handled the same way as an ad
                // that is not ready.
                HasCollected = false;
                _textProvider.GetText("AdNotReady").Done((adNotReadyText) =>
                {
                    _dialogService.ShowText(adNotReadyText, 1.0f, Color.red);
                }, (ex2) =>
                {
                    _dialogService.ShowText("Ad not ready!", 1.0f, Color.red);
                });
            });
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
        }
    }
}
