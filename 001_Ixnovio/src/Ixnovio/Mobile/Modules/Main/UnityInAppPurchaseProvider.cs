/*
 * Wraps Unity IAP for the six consumable rune packs and ties each store purchase to the game API
 * and the local rune count. Initialize registers the product ids, and Unity calls back
 * OnInitialized, which sets the controller fields that mark readiness. Purchase allows one
 * purchase at a time and subscribes one-shot handlers to private events. ProcessPurchase and
 * OnPurchaseFailed raise those events. ProcessPurchase credits runes locally, posts the receipt to
 * the API and keeps the transaction pending until the server answers. A server failure takes the
 * runes back. GetAllProducts and GetProduct wait for initialization when it has not happened yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Api;
using Ixnovio.Api.Exceptions;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using UnityEngine.Purchasing;
using Ixnovio.Common;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
	public class UnityInAppPurchaseProvider : IInAppPurchaseProvider, IStoreListener, IInitializable
	{
		private readonly IPlayerInventory _playerInventory;
		private readonly IApiClient _apiClient;

		/// <summary>
		/// Both fields are set only in OnInitialized; while either is null, IsInitialized is false.
		/// </summary>
		private IStoreController _storeController;
		private IExtensionProvider _storeExtensionProvider;

		/// <summary>
		/// Set by Purchase and cleared only by its handlers or reject branches, so a store result
		/// that never comes leaves purchasing blocked.
		/// </summary>
		private bool _isPurchasing;

		[Inject]
		public UnityInAppPurchaseProvider(IPlayerInventory playerInventory, IApiClient apiClient)
		{
			_playerInventory = playerInventory;
			_apiClient = apiClient;
		}

		/// <summary>
		/// Private events used only by Purchase's one-shot handlers; their handlers do not check
		/// the product type, so any result completes the pending purchase.
		/// </summary>
		private event InAppPurchaseSuccess OnInAppPurchaseSuccess;
		private event InAppPurchaseFailure OnInAppPurchaseFailure;

		public void Initialize()
		{
			// This returns early only after OnInitialized has run; a call while initialization is
			// still in progress initializes again.
			if (IsInitialized())
			{
				return;
			}
			
			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			
			// Store ids are lowercased enum names, for example BagOfRunes becomes "bagofrunes".
			// They must match the cases in InAppPurchaseTypeFromId.
			builder.AddProduct(InAppPurchaseTypeEnum.HandfulOfRunes.ToString().ToLowerInvariant(), ProductType.Consumable);
			builder.AddProduct(InAppPurchaseTypeEnum.BagOfRunes.ToString().ToLowerInvariant(), ProductType.Consumable);
			builder.AddProduct(InAppPurchaseTypeEnum.BucketOfRunes.ToString().ToLowerInvariant(), ProductType.Consumable);
			builder.AddProduct(InAppPurchaseTypeEnum.BoxOfRunes.ToString().ToLowerInvariant(), ProductType.Consumable);
			builder.AddProduct(InAppPurchaseTypeEnum.ChestOfRunes.ToString().ToLowerInvariant(), ProductType.Consumable);
			builder.AddProduct(InAppPurchaseTypeEnum.BankOfRunes.ToString().ToLowerInvariant(), ProductType.Consumable);

			UnityPurchasing.Initialize(this, builder);
		}

		public IPromise Purchase(InAppPurchaseTypeEnum inAppPurchaseType)
		{
			if (_isPurchasing)
			{
				// A second call while one is running is rejected without touching the store.
				return Promise.Rejected(new Exception("Already purchasing a product!"));
			}

			var purchasePromise = new Promise();

			_isPurchasing = true;

			if (IsInitialized())
			{
				var product = _storeController.products.WithID(inAppPurchaseType.ToString().ToLowerInvariant());

				if (product != null && product.availableToPurchase)
				{
					InAppPurchaseSuccess onSuccessfulPurchase = null;
					// The handler is declared null first so the lambda can refer to itself and
					// unsubscribe after one use.
					onSuccessfulPurchase = successfulPurchaseType =>
					{
						try
						{
							OnInAppPurchaseSuccess -= onSuccessfulPurchase;
						}
						catch (Exception)
						{
							// ok
						}

						purchasePromise.Resolve();
						_isPurchasing = false;
					};
					OnInAppPurchaseSuccess += onSuccessfulPurchase;

					InAppPurchaseFailure onFailedPurchase = null;
					onFailedPurchase = (failedPurchaseType, failureReason) =>
					{
						try
						{
							OnInAppPurchaseFailure -= onFailedPurchase;
						}
						catch (Exception)
						{
							// ok
						}

						purchasePromise.Reject(new Exception($"Failed to purchase {failedPurchaseType} for reason {failureReason}"));
						_isPurchasing = false;
					};
					OnInAppPurchaseFailure += onFailedPurchase;

					// The outcome arrives later through ProcessPurchase or OnPurchaseFailed, which
					// raise the events subscribed above.
					_storeController.InitiatePurchase(product);
				}
				else
				{
					purchasePromise.Reject(new Exception($"Product of type {inAppPurchaseType} is unavailable"));
					_isPurchasing = false;
				}
			}
			else
			{
				purchasePromise.Reject(new Exception("In app purchases not yet initialized"));
				_isPurchasing = false;
			}

			return purchasePromise;
		}

		public IPromise<IEnumerable<ProductInfo>> GetAllProducts()
		{
			if (IsInitialized())
			{
				return Promise<IEnumerable<ProductInfo>>.Resolved(AllProducts());
			}
			else
			{
				var getAllProductsPromise = new Promise<IEnumerable<ProductInfo>>();

				// Polls until the store is initialized, then calls itself again to take the
				// resolved branch. If initialization fails, the fields stay null and the promise
				// stays pending.
				var promiseTimer = new PromiseTimer().Run();

				promiseTimer
					.WaitUntil(timeData => IsInitialized())
					.Then(() => promiseTimer.Stop())
					.Then(() => GetAllProducts())
					.Done(getAllProductsPromise.Resolve, getAllProductsPromise.Reject);

				return getAllProductsPromise;
			}
		}

		/// <summary>
		/// An unknown id is rejected, but availability is not checked here, unlike in Purchase.
		/// </summary>
		public IPromise<ProductInfo> GetProduct(InAppPurchaseTypeEnum inAppPurchaseType)
		{
			if (IsInitialized())
			{
				var product = _storeController.products.WithID(inAppPurchaseType.ToString().ToLowerInvariant());
				if (product != null)
				{
					return Promise<ProductInfo>.Resolved(new ProductInfo
					{
						ProductType = inAppPurchaseType,
						IsoCurrencyCode = product.metadata.isoCurrencyCode,
						LocalizedDescription = product.metadata.localizedDescription,
						LocalizedPrice = product.metadata.localizedPrice,
						LocalizedPriceString = product.metadata.localizedPriceString,
						LocalizedTitle = product.metadata.localizedTitle
					});
				}
				else
				{
					return Promise<ProductInfo>.Rejected(new Exception($"Product of type {inAppPurchaseType} is unavailable"));
				}
			}
			else
			{
				var getProductPromise = new Promise<ProductInfo>();

				var promiseTimer = new PromiseTimer().Run();

				promiseTimer
					.WaitUntil(timeData => IsInitialized())
					.Then(() => promiseTimer.Stop())
					.Then(() => GetProduct(inAppPurchaseType))
					.Done(getProductPromise.Resolve, getProductPromise.Reject);

				return getProductPromise;
			}
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			_storeController = controller;
			_storeExtensionProvider = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Only logs; the controller fields stay null, so waiting callers keep waiting.
			Log.Exception($"Unity IAP initialization failed! For: {error}", $"{nameof(UnityInAppPurchaseProvider)} UnityIAP Initialize Failed!");
		}

		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			// With no Purchase in progress there is no subscriber, and the failure is dropped.
			if (OnInAppPurchaseFailure == null)
			{
				return;
			}

			OnInAppPurchaseFailure(InAppPurchaseTypeFromId(i.definition.id), p);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			var purchaseType = InAppPurchaseTypeFromId(e.purchasedProduct.definition.id);

			if (purchaseType == InAppPurchaseTypeEnum.HandfulOfRunes ||
				purchaseType == InAppPurchaseTypeEnum.BagOfRunes ||
				purchaseType == InAppPurchaseTypeEnum.BucketOfRunes ||
				purchaseType == InAppPurchaseTypeEnum.BoxOfRunes ||
				purchaseType == InAppPurchaseTypeEnum.ChestOfRunes ||
				purchaseType == InAppPurchaseTypeEnum.BankOfRunes)
			{
				// Runes are credited before the server responds and are taken back in the error
				// handler below.
				ProcessRunePurchase(purchaseType, true);
			}

			_apiClient
				.Player
				.Purchase
				.Post(purchaseType, e.purchasedProduct.receipt)
				.Done(() =>
				{
					Log.Trace($"Successfully purchased {purchaseType}");

					try
					{
						// Confirming ends the pending transaction; a failure here is logged and
						// still counts as success.
						_storeController.ConfirmPendingPurchase(e.purchasedProduct);
					}
					catch (Exception ex)
					{
						Log.Exception(ex.ToString(), "UnityInAppPurchaseProvider.ProcessPurchase() - _storeController.ConfirmPendingPurchase failed!");
					}

					if (OnInAppPurchaseSuccess == null)
					{
						return;
					}

					OnInAppPurchaseSuccess(purchaseType);
				}, ex =>
				{
					var apiResponseException = ex as ApiResponseException;
					if (apiResponseException != null)
					{
						// The transaction is confirmed only when the server itself answered with
						// an error. Other errors leave it pending, so Unity IAP delivers it to
						// ProcessPurchase again later.
						_storeController.ConfirmPendingPurchase(e.purchasedProduct);
					}

					if (OnInAppPurchaseFailure != null)
					{
						OnInAppPurchaseFailure(purchaseType, PurchaseFailureReason.Unknown);
					}

					ProcessRunePurchase(purchaseType, false);
				});

			// Pending tells Unity IAP to keep the transaction until ConfirmPendingPurchase is
			// called.
			return PurchaseProcessingResult.Pending;
		}

		private bool IsInitialized()
		{
			return _storeController != null && _storeExtensionProvider != null;
		}

		private IEnumerable<ProductInfo> AllProducts()
		{
			if (IsInitialized())
			{
				// The projection is lazy, so product metadata is read only when the caller
				// enumerates it.
				return _storeController.products.all.Select(p => new ProductInfo
				{
					IsoCurrencyCode = p.metadata.isoCurrencyCode,
					LocalizedDescription = p.metadata.localizedDescription,
					LocalizedPrice = p.metadata.localizedPrice,
					LocalizedPriceString = p.metadata.localizedPriceString,
					LocalizedTitle = p.metadata.localizedTitle,
					ProductType = InAppPurchaseTypeFromId(p.definition.id)
				});
			}

			return null;
		}

		/// <summary>
		/// Reverses the lowercasing used when adding products; any other id maps to None.
		/// </summary>
		private InAppPurchaseTypeEnum InAppPurchaseTypeFromId(string id)
		{
			switch (id)
			{
				case "handfulofrunes":
					return InAppPurchaseTypeEnum.HandfulOfRunes;

				case "bagofrunes":
					return InAppPurchaseTypeEnum.BagOfRunes;

				case "bucketofrunes":
					return InAppPurchaseTypeEnum.BucketOfRunes;

				case "boxofrunes":
					return InAppPurchaseTypeEnum.BoxOfRunes;

				case "chestofrunes":
					return InAppPurchaseTypeEnum.ChestOfRunes;

				case "bankofrunes":
					return InAppPurchaseTypeEnum.BankOfRunes;

				default:
					return InAppPurchaseTypeEnum.None;
			}
		}

		/// <summary>
		/// Adds runeAmount when isGiving and subtracts it otherwise. For example, BagOfRunes on a
		/// stock of 100 gives 650, and the reversal returns it to 100. None and unknown types leave
		/// runeAmount at 0 and change nothing.
		/// </summary>
		private void ProcessRunePurchase(InAppPurchaseTypeEnum inAppPurchaseType, bool isGiving)
		{
			int runeAmount = 0;
			
			if (inAppPurchaseType == InAppPurchaseTypeEnum.HandfulOfRunes)
			{
				runeAmount = 80;
			}
			else if (inAppPurchaseType == InAppPurchaseTypeEnum.BagOfRunes)
			{
				runeAmount = 550;
			}
			else if (inAppPurchaseType == InAppPurchaseTypeEnum.BucketOfRunes)
			{
				runeAmount = 1200;
			}
			else if (inAppPurchaseType == InAppPurchaseTypeEnum.BoxOfRunes)
			{
				runeAmount = 3000;
			}
			else if (inAppPurchaseType == InAppPurchaseTypeEnum.ChestOfRunes)
			{
				runeAmount = 8000;
			}
			else if (inAppPurchaseType == InAppPurchaseTypeEnum.BankOfRunes)
			{
				runeAmount = 16500;
			}

			if (runeAmount > 0)
			{
				// Reads the current rune resource and writes a new one, carrying over its maximum
				// capacity and changing only the value.
				_playerInventory
					.GetInventoryItem(ItemTypeEnum.Rune)
					.Then(runeResource => _playerInventory.SetInventoryItem(new Resource
					{
						ResourceMaxCapacity = runeResource.ResourceMaxCapacity,
						ResourceType = ItemTypeEnum.Rune,
						ResourceValue = runeResource.ResourceValue + (isGiving ? runeAmount : -runeAmount)
					}))
					.Done();
			}
		}

		private delegate void InAppPurchaseFailure(InAppPurchaseTypeEnum inAppPurchaseType, PurchaseFailureReason purchaseFailureReason);

		private delegate void InAppPurchaseSuccess(InAppPurchaseTypeEnum inAppPurchaseType);
	}
}
