/*
 * Builds the rune shop's list of purchasable entries and exposes shared shop state to data
 * binding. When the container calls Initialize, SetupInAppPurchasables asks the purchase provider
 * for six products. Each successful lookup creates an entry through the factory and sets its fixed
 * amount and the store's localized price. The entry is then appended to ShopEntries, and its title
 * and icon are filled in as further lookups finish. The entries themselves read and write
 * IsAllowedToPurchase to block purchasing while a request runs, and the exit button forwards to
 * OnExitButtonPressedEvent.
 */
using System;
using System.Linq;
using Ixnovio.Common;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using InAppPurchaseTypeEnum = Ixnovio.Communication.Protobuf.InAppPurchaseTypeEnum;

namespace Ixnovio.Mobile.Modules.Main
{
    [Binding]
    public class InAppPurchaseShopViewModel : ViewModel, IInitializable
    {
        /// <summary>
        /// Raised by OnExitButtonPressed; subscribers decide what leaving the shop does.
        /// </summary>
        public event Action OnExitButtonPressedEvent;

        /// <summary>
        /// Starts true so purchasing is available before any entry is clicked; an entry sets it
        /// false while its purchase request runs and back to true when that request settles.
        /// </summary>
        private bool _isAllowedToPurchase = true;
        /// <summary>
        /// Filled by Add as product lookups succeed, so the bound list can hold fewer than six
        /// entries if some lookups fail.
        /// </summary>
        private ObservableList<InAppPurchaseEntryViewModel> _shopEntries = new ObservableList<InAppPurchaseEntryViewModel>();

        private readonly ITextProvider _textProvider;
        private readonly IInAppPurchaseProvider _inAppPurchaseProvider;

        private readonly InAppPurchaseEntryViewModel.Factory _inAppPurchaseEntryViewModelFactory;

        [Inject]
        public InAppPurchaseShopViewModel(InAppPurchaseEntryViewModel.Factory inAppPurchaseEntryViewModelFactory, ITextProvider textProvider, IInAppPurchaseProvider inAppPurchaseProvider)
        {
            _inAppPurchaseEntryViewModelFactory = inAppPurchaseEntryViewModelFactory;
            _textProvider = textProvider;
            _inAppPurchaseProvider = inAppPurchaseProvider;
        }

        /// <summary>
        /// Zenject calls this through IInitializable after injection, so every dependency is set
        /// before the product lookups start.
        /// </summary>
        public void Initialize()
        {
            SetupInAppPurchasables();
        }

        [Binding]
        public bool IsAllowedToPurchase
        {
            get { return _isAllowedToPurchase; }
            set
            {
                // Guarding unchanged values avoids redundant notifications when several entries
                // write the same value in turn.
                if (_isAllowedToPurchase == value) { return; }
                _isAllowedToPurchase = value;
                OnPropertyChanged("IsAllowedToPurchase");
            }
        }

        [Binding]
        public ObservableList<InAppPurchaseEntryViewModel> ShopEntries
        {
            get { return _shopEntries; }
            // Replacing the list always raises a notification so bindings attach to the new
            // instance; lookups still pending add to whichever list is current when their callback
            // runs.
            set
            {
                _shopEntries = value;
                OnPropertyChanged("ShopEntries");
            }
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            // With no subscribers the event is null, and invoking it would throw.
            if (OnExitButtonPressedEvent != null)
            {
                // A throwing subscriber is logged instead of escaping the button callback;
                // subscribers after it in the invocation list do not run.
                try
                {
                    OnExitButtonPressedEvent();
                }
                catch (Exception ex)
                {
                    Log.Exception(ex.Message, $"{nameof(InAppPurchaseShopViewModel)}.{nameof(OnExitButtonPressedEvent)}" +
                                              $" Failed - {nameof(InAppPurchaseShopViewModel)}.{nameof(OnExitButtonPressed)}()");
                }
            }
        }

        private void SetupInAppPurchasables()
        {
            // The six lookups are started without waiting on one another, so entries are appended
            // in the order the lookups complete, which need not match the order written here.
            _inAppPurchaseProvider.GetProduct(InAppPurchaseTypeEnum.HandfulOfRunes).Done(productInfo =>
            {
                // The entry is created only once product info has arrived, so a product the store
                // cannot supply never gets a row.
                var handfulOfRunes = _inAppPurchaseEntryViewModelFactory.Create(InAppPurchaseTypeEnum.HandfulOfRunes);

                // Amount is fixed in code; only the price text comes from the store's product
                // info.
                handfulOfRunes.Amount = 80;
                handfulOfRunes.CostText = productInfo.LocalizedPriceString;

                // The title arrives asynchronously, so the row can be listed with a null Title
                // until this lookup resolves; the entry's change notification then updates it.
                _textProvider.GetText("HandfulOfRunes").Done(text => handfulOfRunes.Title = text);

                // Added before the icon lookup starts, so the row is visible with the entry's
                // placeholder icon in the meantime.
                ShopEntries.Add(handfulOfRunes);

                // Loads every sprite sub-asset of the shared UI asset and picks the one whose name
                // matches exactly; FirstOrDefault yields null when none matches.
                AssetBundleProvider.UI().Then(assetBundle => assetBundle.FetchAssetWithSubAssets<Sprite>("Icons_Resources.001"))
                    .Then(allAssets => allAssets.FirstOrDefault(sprite => sprite.name.Equals("Icons_Resources.001_runes-handful_FINAL")))
                    .Done(finalIcon =>
                    {
                        // When no sprite matched, the entry keeps its placeholder instead of being
                        // given null.
                        if (finalIcon != null)
                        {
                            handfulOfRunes.Icon = finalIcon;
                        }
                    });
            }, ex =>
            {
                // A failed lookup is logged with the product name; no entry is added for that
                // product, and the other lookups go on unaffected.
                Log.Exception($"{ex}", $"{nameof(InAppPurchaseShopViewModel)}.{nameof(SetupInAppPurchasables)}() - " +
                                       $"Failed to get {nameof(InAppPurchaseTypeEnum.HandfulOfRunes)}!");
            });

            // The remaining blocks repeat the steps above and differ only in product type, fixed
            // amount, text key and sprite name, so a change to the steps has to be made in every
            // block.
            _inAppPurchaseProvider.GetProduct(InAppPurchaseTypeEnum.BagOfRunes).Done(productInfo =>
            {
                var bagOfRunes = _inAppPurchaseEntryViewModelFactory.Create(InAppPurchaseTypeEnum.BagOfRunes);

                bagOfRunes.Amount = 550;
                bagOfRunes.CostText = productInfo.LocalizedPriceString;

                _textProvider.GetText("BagOfRunes").Done(text => bagOfRunes.Title = text);

                ShopEntries.Add(bagOfRunes);

                AssetBundleProvider.UI().Then(assetBundle => assetBundle.FetchAssetWithSubAssets<Sprite>("Icons_Resources.001"))
                    .Then(allAssets => allAssets.FirstOrDefault(sprite => sprite.name.Equals("Icons_Resources.001_runes-bag_FINAL")))
                    .Done(finalIcon =>
                    {
                        if (finalIcon != null)
                        {
                            bagOfRunes.Icon = finalIcon;
                        }
                    });
            }, ex =>
            {
                Log.Exception($"{ex}", $"{nameof(InAppPurchaseShopViewModel)}.{nameof(SetupInAppPurchasables)}() - " +
                                       $"Failed to get {nameof(InAppPurchaseTypeEnum.BagOfRunes)}!");
            });

            _inAppPurchaseProvider.GetProduct(InAppPurchaseTypeEnum.BucketOfRunes).Done(productInfo =>
            {
                var bucketOfRunes = _inAppPurchaseEntryViewModelFactory.Create(InAppPurchaseTypeEnum.BucketOfRunes);

                bucketOfRunes.Amount = 1200;
                bucketOfRunes.CostText = productInfo.LocalizedPriceString;

                _textProvider.GetText("BucketOfRunes").Done(text => bucketOfRunes.Title = text);

                ShopEntries.Add(bucketOfRunes);

                AssetBundleProvider.UI().Then(assetBundle => assetBundle.FetchAssetWithSubAssets<Sprite>("Icons_Resources.001"))
                    .Then(allAssets => allAssets.FirstOrDefault(sprite => sprite.name.Equals("Icons_Resources.001_runes-bucket_FINAL")))
                    .Done(finalIcon =>
                    {
                        if (finalIcon != null)
                        {
                            bucketOfRunes.Icon = finalIcon;
                        }
                    });
            }, ex =>
            {
                Log.Exception($"{ex}", $"{nameof(InAppPurchaseShopViewModel)}.{nameof(SetupInAppPurchasables)}() - " +
                                       $"Failed to get {nameof(InAppPurchaseTypeEnum.BucketOfRunes)}!");
            });

            _inAppPurchaseProvider.GetProduct(InAppPurchaseTypeEnum.BoxOfRunes).Done(productInfo =>
            {
                var boxOfRunes = _inAppPurchaseEntryViewModelFactory.Create(InAppPurchaseTypeEnum.BoxOfRunes);

                boxOfRunes.Amount = 3000;
                boxOfRunes.CostText = productInfo.LocalizedPriceString;

                _textProvider.GetText("BoxOfRunes").Done(text => boxOfRunes.Title = text);

                ShopEntries.Add(boxOfRunes);

                AssetBundleProvider.UI().Then(assetBundle => assetBundle.FetchAssetWithSubAssets<Sprite>("Icons_Resources.001"))
                    .Then(allAssets => allAssets.FirstOrDefault(sprite => sprite.name.Equals("Icons_Resources.001_runes-box_FINAL")))
                    .Done(finalIcon =>
                    {
                        if (finalIcon != null)
                        {
                            boxOfRunes.Icon = finalIcon;
                        }
                    });
            }, ex =>
            {
                Log.Exception($"{ex}", $"{nameof(InAppPurchaseShopViewModel)}.{nameof(SetupInAppPurchasables)}() - " +
                                       $"Failed to get {nameof(InAppPurchaseTypeEnum.BoxOfRunes)}!");
            });

            _inAppPurchaseProvider.GetProduct(InAppPurchaseTypeEnum.ChestOfRunes).Done(productInfo =>
            {
                var chestOfRunes = _inAppPurchaseEntryViewModelFactory.Create(InAppPurchaseTypeEnum.ChestOfRunes);

                chestOfRunes.Amount = 8000;
                chestOfRunes.CostText = productInfo.LocalizedPriceString;

                _textProvider.GetText("ChestOfRunes").Done(text => chestOfRunes.Title = text);

                ShopEntries.Add(chestOfRunes);

                AssetBundleProvider.UI().Then(assetBundle => assetBundle.FetchAssetWithSubAssets<Sprite>("Icons_Resources.001"))
                    .Then(allAssets => allAssets.FirstOrDefault(sprite => sprite.name.Equals("Icons_Resources.001_runes-chest_FINAL")))
                    .Done(finalIcon =>
                    {
                        if (finalIcon != null)
                        {
                            chestOfRunes.Icon = finalIcon;
                        }
                    });
            }, ex =>
            {
                Log.Exception($"{ex}", $"{nameof(InAppPurchaseShopViewModel)}.{nameof(SetupInAppPurchasables)}() - " +
                                       $"Failed to get {nameof(InAppPurchaseTypeEnum.ChestOfRunes)}!");
            });

            _inAppPurchaseProvider.GetProduct(InAppPurchaseTypeEnum.BankOfRunes).Done(productInfo =>
            {
                var bankOfRunes = _inAppPurchaseEntryViewModelFactory.Create(InAppPurchaseTypeEnum.BankOfRunes);

                // Amounts rise block by block from 80 to 16500 and are shown as given, with no
                // link to the store price.
                bankOfRunes.Amount = 16500;
                bankOfRunes.CostText = productInfo.LocalizedPriceString;

                _textProvider.GetText("BankOfRunes").Done(text => bankOfRunes.Title = text);

                ShopEntries.Add(bankOfRunes);

                AssetBundleProvider.UI().Then(assetBundle => assetBundle.FetchAssetWithSubAssets<Sprite>("Icons_Resources.001"))
                    .Then(allAssets => allAssets.FirstOrDefault(sprite => sprite.name.Equals("Icons_Resources.001_runes-bank_FINAL")))
                    .Done(finalIcon =>
                    {
                        if (finalIcon != null)
                        {
                            bankOfRunes.Icon = finalIcon;
                        }
                    });
            }, ex =>
            {
                Log.Exception($"{ex}", $"{nameof(InAppPurchaseShopViewModel)}.{nameof(SetupInAppPurchasables)}() - " +
                                       $"Failed to get {nameof(InAppPurchaseTypeEnum.BankOfRunes)}!");
            });
        }
    }
}
