/*
 * Backs one purchasable shop row for data binding. Each bindable property stores its value and
 * raises a change notification. The shop creates the entry through the nested Factory and then
 * sets Amount, CostText, Title and Icon. Until a real sprite is assigned, the icon shows a
 * transparent placeholder. Clicking purchase passes the product type to the purchase provider, and
 * turns off the parent shop's IsAllowedToPurchase flag, which all its entries share, until that
 * request settles.
 */
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    [Binding]
    public class InAppPurchaseEntryViewModel : ViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly IInAppPurchaseProvider _inAppPurchaseProvider;
        private readonly InAppPurchaseShopViewModel _inAppPurchaseShopViewModel;

        private InAppPurchaseTypeEnum _inAppPurchaseType;
        private string _title;
        private int _amount;
        private string _costText;
        private Sprite _icon;

        [Inject]
        public InAppPurchaseEntryViewModel (InAppPurchaseTypeEnum inAppPurchaseTypeEnum, IDialogService dialogService, IInAppPurchaseProvider inAppPurchaseProvider, InAppPurchaseShopViewModel inAppPurchaseShopViewModel)
        {
            _dialogService = dialogService;
            _inAppPurchaseProvider = inAppPurchaseProvider;
            _inAppPurchaseShopViewModel = inAppPurchaseShopViewModel;

            // Assigned through the property so a change notification is raised; if the value
            // equals the field's default, the guard skips the notification.
            InAppPurchaseType = inAppPurchaseTypeEnum;
        }

        [Binding]
        public InAppPurchaseTypeEnum InAppPurchaseType
        {
            get { return _inAppPurchaseType; }
            set
            {
                // Returning early on an unchanged value stops bindings from refreshing when the
                // same value is written again; Title, Amount and CostText use the same guard.
                if (_inAppPurchaseType == value)
                {
                    return;
                }

                _inAppPurchaseType = value;
                OnPropertyChanged("InAppPurchaseType");
            }
        }

        [Binding]
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value)
                {
                    return;
                }

                _title = value;
                OnPropertyChanged("Title");
            }
        }

        [Binding]
        public int Amount
        {
            get { return _amount; }
            set
            {
                if (_amount == value)
                {
                    return;
                }

                _amount = value;
                OnPropertyChanged("Amount");
            }
        }

        [Binding]
        public string CostText
        {
            get { return _costText; }
            set
            {
                if (_costText == value)
                {
                    return;
                }

                _costText = value;
                OnPropertyChanged("CostText");
            }
        }

        [Binding]
        public Sprite Icon
        {
            get
            {
                // The placeholder is built on the first read while no sprite is set, then cached,
                // so later reads return the same object; assigning null makes the next read build
                // a fresh one.
                if (_icon == null)
                {
                    // an empty blank sprite until UI finishes loading
                    var texture = new Texture2D(1, 1, TextureFormat.Alpha8, false);
                    texture.SetPixel(0, 0, new Color(0, 0, 0, 0));
                    texture.Apply();
                    _icon = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f),
                        100.0f);
                }
                return _icon;
            }
            set
            {
                // There is no equality guard here, so every assignment raises a notification.
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        [Binding]
        public void OnPurchaseButtonClicked()
        {
            // Cleared before the request so the shop-wide flag stays off for the whole purchase;
            // Finally restores it whether the purchase resolves or rejects.
            _inAppPurchaseShopViewModel.IsAllowedToPurchase = false;

            _inAppPurchaseProvider.Purchase(InAppPurchaseType).Finally(() =>
                _inAppPurchaseShopViewModel.IsAllowedToPurchase = true).Done();
        }

        /// <summary>
        /// Lets the container build an entry from a product type, injecting the remaining
        /// constructor arguments.
        /// </summary>
        public class Factory : Factory<InAppPurchaseTypeEnum, InAppPurchaseEntryViewModel> { }
    }
}
