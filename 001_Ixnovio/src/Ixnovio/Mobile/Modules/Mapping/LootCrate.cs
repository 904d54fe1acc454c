/*
 * Represents a loot crate on the map. When a player taps it within reach, it asks the loot crate
 * provider to open it and plays the open animation. It then shows the returned resources and cards
 * one at a time through the shared view model, counting each into the displayed inventory total
 * before removing it. ZoomTo wires view-model events to ProceedInLootCrateSequence,
 * AddLootToInventory and DisplayLootItem, which form a cycle of tap, count, remove and show next
 * until the lists are empty, and ZoomOut then tears it down. The flags _inFocus, _hasOpened,
 * _hasClicked and _isAnimating gate that cycle, and SetModel must have supplied the animator
 * before any item is displayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RSG;
using UnityEngine;
using Zenject;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.Modules.Main;
using Ixnovio.Api.Poco;
using Ixnovio.Extensions;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Common;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;


namespace Ixnovio.Mobile.Modules.Mapping
{
	public class LootCrate : MapBuilding
	{
		/// <summary>
		/// Set by LootCrateInject when Zenject builds the crate; every click path assumes they are
		/// present.
		/// </summary>
		protected IDialogService _dialogService;
		protected ILootCrateProvider _lootCrateProvider;
		protected IPlayerInventory _playerInventory;
		private ITextProvider _textProvider;
		private ISoundService _soundService;
        private ISoundProvider _soundProvider;
        protected IVfxProvider _vfxProvider;
        protected LootCrateViewModel _lootCrateViewModel;
		protected MappingStateSignal _mappingStateSignal;
		private OnOpenLootCrateRelay _onOpenLootCrateRelay;
		private ICountLerpController _countLerpController;

		/// <summary>
		/// _inFocus is true from ZoomTo until ZoomOut, while the view-model handlers are
		/// subscribed; _hasOpened becomes true after the open animation and stays true after
		/// ZoomOut, so later taps only show the already-collected message.
		/// </summary>
		protected bool _inFocus;
		protected bool _hasOpened;
		/// <summary>
		/// Set as soon as an open request starts and reset only if that request fails, so repeated
		/// taps during the request do not send a second one.
		/// </summary>
		private bool _hasClicked;
		/// <summary>
		/// Set when a tap starts an item's exit and cleared in AddLootToInventory and after the
		/// next item is set up, so taps in between are ignored.
		/// </summary>
		protected bool _isAnimating;
		protected bool _displayingCard;
        private bool _newCardInChest;
		
		private Animator _lootCrateAnimator;
		
		/// <summary>
		/// Consumed from the front: all resources are shown before any card, and each head is
		/// removed once its count has been lerped.
		/// </summary>
		protected List<Resource> _allLoot;
		protected List<Card> _allCards;

		protected ParticleSystem _openingGlow;
		
		/// <summary>
		/// Remaining items across both lists; for example, 2 resources and 1 card start it at 3,
		/// and it drops by one after each removal.
		/// </summary>
		protected int _allItemsCount;
		/// <summary>
		/// Target value of the inventory counter lerp in AddLootToInventory, taken from the
		/// inventory fetched in SetupNextItem.
		/// </summary>
		private int _currentLootAmount;
		private int _newLootAmount;
		/// <summary>
		/// Inventory amounts captured when the open starts; they become the counter's starting
		/// value for gold, wood and stone items.
		/// </summary>
		protected int _prevGoldAmount;
		protected int _prevWoodAmount;
		protected int _prevStoneAmount;


		/// <summary>
		/// Copies the loot into lists so items can be removed as they are shown, and clears
		/// IsNewCard, which SetupNextItem sets again only when it shows a card.
		/// </summary>
		public void Initialize(IEnumerable<Resource> allLoot, IEnumerable<Card> allCards, bool newCardInChest)
		{
			_allLoot = allLoot.ToList();
			_allCards = allCards.ToList();
            _newCardInChest = newCardInChest;
			_allItemsCount = _allLoot.Count + _allCards.Count;
			_lootCrateViewModel.IsNewCard = false;
		}

		[Inject]
		void LootCrateInject(
			ILootCrateProvider lootCrateProvider,
			IDialogService dialogService,
			MappingStateSignal mappingStateSignal,
			ICountLerpController countLerpController,
			IPlayerInventory playerInventory,
			LootCrateViewModel lootCrateViewModel,
			ITextProvider textProvider,
			ISoundProvider soundProvider,
			ISoundService soundService,
            IVfxProvider vfxProvider)
		{
			
			_lootCrateProvider = lootCrateProvider;
			_dialogService = dialogService;
			_mappingStateSignal = mappingStateSignal;
			_countLerpController = countLerpController;
			_playerInventory = playerInventory;
			_lootCrateViewModel = lootCrateViewModel;
			_textProvider = textProvider;
			_soundProvider = soundProvider;
			_vfxProvider = vfxProvider;
			_soundService = soundService;
		}

		/// <summary>
		/// Shows a red message when the crate is already collected or out of reach, and starts the
		/// open only when it is unfocused, in reach, unopened and not already requested. The first
		/// two checks are an if/else, but the open check is separate.
		/// </summary>
		public override void OnClicked ()
		{
			CanClick().Done(canClick =>
			{
				if (!_inFocus && _hasOpened)
				{
					// If the localized text cannot be fetched, the English fallback below is shown
					// instead.
					_textProvider.GetText ("LootAlreadyCollected").Done (
						text => 
						{
							_dialogService.ShowText(text, 1.3f, Color.red);
						},
						ex =>
						{
							_dialogService.ShowText("Loot already collected from this chest!", 1.3f, Color.red);
						});
				} 

				else if (!canClick && !_hasClicked)
				{
					_textProvider.GetText ("LootcrateOutOfRange").Done (
						text => 
						{
							_dialogService.ShowText(text, 1.3f, Color.red);
						},
						ex =>
						{
							_dialogService.ShowText("Loot crate is out of your reach. Move closer to open it!", 1.3f, Color.red);
						});
				}

				if (!_inFocus && canClick && !_hasOpened && !_hasClicked)
				{
					// Snapshot of gold, wood and stone before opening; a missing type counts as 0.
					// It is not awaited, so it runs alongside the open request.
					_playerInventory.GetInventoryItems().Done(inventory => 
					{
						_prevGoldAmount = inventory.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Gold)?.ResourceValue ?? 0;
						_prevWoodAmount = inventory.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Wood)?.ResourceValue ?? 0;
						_prevStoneAmount = inventory.FirstOrDefault(r => r.ResourceType == ItemTypeEnum.Stone)?.ResourceValue ?? 0;
					});
					ZoomTo ();
					_hasClicked = true;
                    // The glow arrives on its own promise, so _openingGlow can still be null when
                    // other methods run; they all null-check it. It starts paused until
                    // DisplayNextItem plays it.
                    _vfxProvider.ChestOpeningGlow(Entity.BuildingType).Done(glow => {
                        var glowInstance = Instantiate(glow, transform);
                        _openingGlow = glowInstance.GetComponentInChildren<ParticleSystem>();
                        _openingGlow.Pause();
                    });
					_lootCrateProvider.OpenLootCrate(Entity).Done(allLoot =>
					{   
						// The crate hierarchy stays on layer 18 for the sequence; ZoomOut moves it
						// to layer 20.
						MoveToLayer (gameObject.transform, 18);
						Initialize(allLoot.ResourcesFound, allLoot.CardsFound, allLoot.ResourcesFoundContainsNewCard);
						// The chest sound is tied to the animator event only for the duration of
						// the open animation.
						if(_onOpenLootCrateRelay != null)
							_onOpenLootCrateRelay.OnAnimatorEventFired += PlayOpenSound;
						PlayOpenAnimation().Done(
							() => 
							{
								if(_onOpenLootCrateRelay != null)
									_onOpenLootCrateRelay.OnAnimatorEventFired -= PlayOpenSound;
								// Must be set before DisplayLootItem, because
								// ProceedInLootCrateSequence ignores taps until _hasOpened is
								// true.
								_hasOpened = true;
								_lootCrateViewModel.LootCount = _allItemsCount;
								_lootCrateViewModel.ShowBubble = true;
								_lootCrateViewModel.StartBubble();
								DisplayLootItem();
							}, 
							ex =>
							{
								_dialogService.DisplayAlert("Error", ex.ToString(), false, false);
							});
					}, 
					ex =>
					{
						// Undoes ZoomTo's subscriptions, camera target and state while leaving
						// _hasOpened false, so the crate can be tapped again.
						Log.Exception (ex.Message, "LootCrate.OnClicked() - _lootCrateProvider.OpenLootCrate()");
						_mappingStateSignal.Fire (MappingState.Default);
						_inFocus = false;
						_hasClicked = false;
						_lootCrateViewModel.OnNextTapEvent -= ProceedInLootCrateSequence;
						_lootCrateViewModel.ResourceRemovedEvent -= AddLootToInventory;
						_lootCrateViewModel.BarHiddenEvent -= DisplayLootItem;
						_mapCamera.DismissViewTarget();
					});
				}
			});
		}

		/// <summary>
		/// When re-enabled after opening, infinite animator speed lands the chest straight in its
		/// open state. Otherwise the bounce starts at a random normalized time so crates do not
		/// move in step.
		/// </summary>
		private void OnEnable ()
		{
			if (_hasOpened)
			{
				_lootCrateAnimator.speed = float.MaxValue;
				_lootCrateAnimator.SetTrigger ("ChestOpen");
                if (_openingGlow != null)
                    _openingGlow.Stop();
			}
			else if (_lootCrateAnimator != null)
				_lootCrateAnimator.Play ("ChestBounce", 0, UnityEngine.Random.value);
		}

		/// <summary>
		/// Recurses depth-first, so every descendant ends up on the same layer.
		/// </summary>
		protected void MoveToLayer(Transform root, int layer)
		{
			root.gameObject.layer = layer;
			foreach(Transform child in root)
			{
				MoveToLayer(child, layer);
			}
		}

		/// <summary>
		/// Subscribes the three sequence handlers that ZoomOut and the open-failure path later
		/// remove. It clears any card increment still subscribed before switching the view model to
		/// this entity.
		/// </summary>
		private void ZoomTo ()
		{
			_lootCrateViewModel.OnNextTapEvent += ProceedInLootCrateSequence;
			_lootCrateViewModel.ResourceRemovedEvent += AddLootToInventory;
			_lootCrateViewModel.BarHiddenEvent += DisplayLootItem;

			_mappingStateSignal.Fire (MappingState.LootCrate);
			_mapCamera.viewTarget = transform;
			try	{	_lootCrateViewModel.CardDisplayedEvent -= IncrementCardCount;	}
			catch	{						   										}
			_lootCrateViewModel.SetLootCrate (Entity);
			_inFocus = true;
			_hasOpened = false;
		}

		/// <summary>
		/// Restores the default mapping state and camera and stops the glow. It then reports this
		/// building as deleted at its location, cast to int, and parcel.
		/// </summary>
		private void ZoomOut ()
		{
			_mappingStateSignal.Fire (MappingState.Default);
			_inFocus = false;
			_hasOpened = true;
			MoveToLayer (gameObject.transform, 20);
			_lootCrateViewModel.OnNextTapEvent -= ProceedInLootCrateSequence;
			_lootCrateViewModel.ResourceRemovedEvent -= AddLootToInventory;
			_lootCrateViewModel.BarHiddenEvent -= DisplayLootItem;
			_mapCamera.DismissViewTarget();
			// The glow may not have been created, so it is null-checked here.
			if (_openingGlow != null)
				_openingGlow.Stop ();
			OnBuildingDeleted ((int)Entity.Location.x, (int)Entity.Location.y, (int)Entity.ParcelId);
		}

		/// <summary>
		/// Resolves with the type of the next item once its sprite has loaded, or rejects if both
		/// lists are empty or the inventory lookup fails. A failed image load yields a null sprite
		/// rather than a rejection, and a failed card-name lookup is only logged.
		/// </summary>
		protected IPromise<ItemTypeEnum> SetupNextItem()
		{
			var setupResourcePromise = new Promise<ItemTypeEnum> ();

			var lootResource = _allLoot.FirstOrDefault ();

			if (lootResource == null)
			{
				var lootCard = _allCards.FirstOrDefault ();

				if(lootCard == null)
				{
					setupResourcePromise.Reject(new Exception("LootCrate.SetupNextItem(), No next item!"));
					return setupResourcePromise;
				}

				_playerInventory.GetCard (lootCard.MercenaryType).Done (card => 
				{
					_lootCrateViewModel.CardDisplayedEvent += IncrementCardCount;
					_currentLootAmount = (int)card.Count;
					_lootCrateViewModel.LootCapacity = (int)card.NextLevelCount;
					// For cards, the counter starts at the inventory count minus the crate's
					// cards. For example, 5 owned with 2 from the crate counts 3 to 5, shows
					// LootValue 4, and IncrementCardCount later raises it to 5.
					_lootCrateViewModel.TotalLootInventory = (int)(card.Count - lootCard.Count);
					_lootCrateViewModel.LootType = lootCard.MercenaryType;
					_lootCrateViewModel.LootValue = (int)card.Count - 1;
					_lootCrateViewModel.LootCount = _allItemsCount - 1;
                    _lootCrateViewModel.IsNewCard = _newCardInChest;

					_textProvider.GetText (lootCard.MercenaryType.ToString()).Done (
						text => 
						{
							_lootCrateViewModel.CardNameString = text;
						},
						textEx =>
						{
							Log.Exception (string.Format ("Cannot find text for card type: {0}", lootCard.MercenaryType.ToString ()),
								"Issue getting card text LootCrate.SetupNextItem");
						});

					// Hides the remaining-items bubble when this is the last item.
					if (_allItemsCount - 1 == 0)
						_lootCrateViewModel.ShowBubble = false;

					GetCardImage (lootCard).Done (sprite => 
					{
						setupResourcePromise.Resolve(card.MercenaryType);
						_lootCrateViewModel.LootSprite = sprite;
						_lootCrateViewModel.IsCard = true;
					});
				}, 
				ex2 =>
				{
					setupResourcePromise.Reject (new Exception (string.Format ("Failed to get inventory item type for {0} \n {1}", lootCard.MercenaryType, 
						ex2.Message)));
				});

				return setupResourcePromise;
			}

			// Resource path: the counter starts from the pre-open snapshot for gold, wood or stone
			// and from current minus looted for other types. For example, wood snapshot 40 with
			// current 50 lerps 40 to 50.
			_newLootAmount = lootResource.ResourceValue;

			_playerInventory.GetInventoryItem (lootResource.ResourceType).Done (resource => 
			{
				_displayingCard = false;
				_currentLootAmount = resource.ResourceValue;
				_lootCrateViewModel.LootCapacity = resource.ResourceMaxCapacity;
				_lootCrateViewModel.TotalLootInventory = 
					resource.ResourceType == ItemTypeEnum.Gold ? _prevGoldAmount : (
						lootResource.ResourceType == ItemTypeEnum.Wood ? _prevWoodAmount : (
							lootResource.ResourceType == ItemTypeEnum.Stone ? _prevStoneAmount : (
								resource.ResourceValue - lootResource.ResourceValue)));

				// Clears any card increment so it cannot fire while a resource is shown.
				try      {  _lootCrateViewModel.CardDisplayedEvent -= IncrementCardCount; }
				catch    {   }

				_lootCrateViewModel.LootType = lootResource.ResourceType;
				_lootCrateViewModel.LootValue = lootResource.ResourceValue;
				_lootCrateViewModel.LootCount = _allItemsCount - 1;

				if (_allItemsCount - 1 == 0)
					_lootCrateViewModel.ShowBubble = false;

				GetLootImage (lootResource).Done (sprite => 
				{
					setupResourcePromise.Resolve(resource.ResourceType);
					_lootCrateViewModel.LootSprite = sprite;
					_lootCrateViewModel.IsCard = false;
				});
			}, 		
			ex =>
			{
				setupResourcePromise.Reject (new Exception (string.Format ("Failed to get inventory item type for {0} \n {1}", lootResource.ResourceType, 
					ex.Message)));
			});
				
			return setupResourcePromise;
		}

		/// <summary>
		/// Needs _lootCrateAnimator from SetModel. It replays the glow and chest trigger, then sets
		/// the view model's enter trigger for the prepared item.
		/// </summary>
		protected void DisplayNextItem()
		{
			if (_openingGlow != null)
				_openingGlow.Play ();
			_lootCrateAnimator.SetTrigger("ChestOpen");
			_lootCrateViewModel.ResourceEnterTrigger.Set ();
		}

		/// <summary>
		/// Starts the item's exit; AddLootToInventory runs when the view model later raises
		/// ResourceRemovedEvent.
		/// </summary>
		private void RemoveItemAndAddToInventory()
		{

			_lootCrateViewModel.ResourceExitTrigger.Set ();
		}

		/// <summary>
		/// Lerps the displayed total from its current value to _currentLootAmount over 0.6 seconds,
		/// then hides the bar and removes the head item. If both lists are empty it returns without
		/// counting.
		/// </summary>
		protected void AddLootToInventory()
		{
			bool addingCardToInventory = false;
			_isAnimating = false;

			if(_allLoot.FirstOrDefault() != null)
			{
				// Called without awaiting; PlayCollectionSound catches and traces its own
				// failures.
				PlayCollectionSound (_allLoot [0].ResourceType);
			}
			else if(_allCards.FirstOrDefault() != null)
			{
				addingCardToInventory = true;
			}
			else
				return;

			var prevResourceAmount = _lootCrateViewModel.TotalLootInventory;

			_countLerpController.CountTo((val) =>
			{
				_lootCrateViewModel.TotalLootInventory = val;
			}, prevResourceAmount, _currentLootAmount, 0.6f).Done (() => 
			{	
				_lootCrateViewModel.RemoveBarTrigger.Set ();

				if(addingCardToInventory)
					_allCards.RemoveAt(0);
				else
					_allLoot.RemoveAt(0);
				
				_allItemsCount--;
			});
		}

		/// <summary>
		/// Runs only for cards. After a 0.7-second pause it raises LootValue by one and
		/// unsubscribes itself, so each card adds exactly one.
		/// </summary>
		protected void IncrementCardCount()
		{
			if (!_lootCrateViewModel.IsCard)
				return;

			// Add buffer between images
			var promiseTimer = new PromiseTimer ().Run ();
			promiseTimer.WaitFor (0.7f).Then (() => 
			{
				promiseTimer.Stop ();
			}).Then (() => 
			{ 
				_lootCrateViewModel.LootValue++;
				try	{	_lootCrateViewModel.CardDisplayedEvent -= IncrementCardCount;	}
				catch	{																}
			});
		}
		
		/// <summary>
		/// Shows the next item while any remain and zooms out when none are left.
		/// </summary>
		protected virtual void DisplayLootItem()
		{
			// If SetupNextItem fails the chest zooms out.
			if(_allItemsCount > 0)
			{
				SetupNextItem().Done(resourceItem => 
				{
					DisplayNextItem();
					_isAnimating = false;
				}, 
				ex =>
				{
					// Ends the sequence rather than retrying with the same state.
					Log.Exception (ex.Message, "LootCrate.DisplayLootItem() - SetupNextItem()");
					// Ends the sequence rather than retrying with the same state.
					ZoomOut();
				});
			}
			else
			{
				ZoomOut();
			}
		}

		/// <summary>
		/// Accepts a tap only while focused, not animating, opened and with items left, then marks
		/// the sequence as animating before starting the exit.
		/// </summary>
		public void ProceedInLootCrateSequence()
		{
			if (!_inFocus || _isAnimating)
			{
				return;
			}

			if (_inFocus && _hasOpened && _allItemsCount > 0)
			{
                _isAnimating = true;
                RemoveItemAndAddToInventory();
			}
		}

		/// <summary>
		/// Waits for the sound effect set, then plays the collect sound for the type; any other
		/// type uses the stone sound. Exceptions are traced, not rethrown.
		/// </summary>
		private async Task PlayCollectionSound (ItemTypeEnum itemType)
		{
			try	
			{
				var soundsEffects = await _soundProvider.SoundsEffects.Await();
				switch (itemType)
				{
					case ItemTypeEnum.Wood:

						var woodSound = await _soundService.PlayEffect(soundsEffects.WoodCollectSound, 0, 0, 0).Await();
						break;
					case ItemTypeEnum.Gold:

						var goldSound = await _soundService.PlayEffect(soundsEffects.GoldCollectSound, 0, 0, 0).Await();
						break;
					case ItemTypeEnum.Stone:

						var stoneSound = await _soundService.PlayEffect(soundsEffects.StoneCollectSound, 0, 0, 0).Await();
						break;
					default:

						var defaultSound = await _soundService.PlayEffect(soundsEffects.StoneCollectSound, 0, 0, 0).Await();
						break;
				}
			}
			catch (Exception e)
			{
				Log.Trace (e.ToString ());
			}
		}

		/// <summary>
		/// Failures are logged and turned into a null sprite, so callers still resolve.
		/// </summary>
		private IPromise<Sprite> GetLootImage (Resource inventoryItem)
		{
			return AssetBundleProvider.UI ()
				.Then (assetBundle => GetResourceSprite (assetBundle, inventoryItem.ResourceType))
				.Catch (ex =>
				{
					Log.Exception(string.Format("Couldnt get loot image for type: {0}", inventoryItem.ResourceType)
						, "LootCrate.GetLootImage() Failed");
					return null;
				});
			
		}

		private IPromise<Sprite> GetCardImage (Card inventoryItem)
		{
			return AssetBundleProvider.UI ()
				.Then (assetBundle => GetCardSprite (assetBundle, inventoryItem.MercenaryType))
				.Catch (ex =>
				{
					Log.Exception(string.Format("Couldnt get card image for type: {0}", inventoryItem.MercenaryType)
						, "LootCrate.GetCardImage() Failed");
					return null;
				});

		}

		/// <summary>
		/// First looks for a name containing "&lt;type&gt;_FINAL" in lower case, such as
		/// "wood_FINAL". It then looks for a case-insensitive ending "_&lt;type&gt;s_FINAL", such
		/// as "_woods_FINAL". It resolves null if neither matches.
		/// </summary>
		private IPromise<Sprite> GetResourceSprite (AssetBundle assetBundle, ItemTypeEnum itemType)
		{
			return assetBundle.FetchSpritesWithSpriteSheetName ("Icons_Resources")
				.Then (allIcons => 
				{
					var spriteResource = allIcons.FirstOrDefault (icon => icon.name.Contains (
						string.Format("{0}_FINAL", itemType.ToString().ToLowerInvariant())));

					if (spriteResource == null) 
					{
						spriteResource = allIcons.FirstOrDefault (sprite => sprite.name.EndsWith (
							string.Format ("_{0}s_FINAL", itemType.ToString ().ToLowerInvariant ()), StringComparison.OrdinalIgnoreCase));
					}

					return spriteResource;
				});
		}

		/// <summary>
		/// Uses only the contains match on the card sheet and resolves null when nothing matches.
		/// </summary>
		private IPromise<Sprite> GetCardSprite (AssetBundle assetBundle, ItemTypeEnum itemType)
		{
			return assetBundle.FetchSpritesWithSpriteSheetName ("Illustrations_Cards")
				.Then (allIcons => allIcons.FirstOrDefault (
					icon => icon.name.Contains (string.Format("{0}_FINAL", itemType.ToString().ToLowerInvariant()))));
		}

		/// <summary>
		/// Fires the open trigger and waits for the current layer-0 clip's length plus 0.1 seconds,
		/// or 2 seconds when no clip is found; a 1.5-second clip waits 1.6. Any exception resolves
		/// at once.
		/// </summary>
		protected IPromise PlayOpenAnimation()
		{
			var timer = new PromiseTimer();
			try 
			{
				var stateInfo = new AnimatorClipInfo ();

				if (_lootCrateAnimator != null)
				{
					_lootCrateAnimator.SetTrigger ("ChestOpen");
					var clips = _lootCrateAnimator.GetCurrentAnimatorClipInfo (0);
					stateInfo = clips.FirstOrDefault ();
				}

				PromiseTimerRunner.Run(timer);
				return timer.WaitFor (stateInfo.clip != null ? stateInfo.clip.length + 0.1f : 2f).Then (() => 
				{
					PromiseTimerRunner.Stop(timer);
				});
			}
			catch
			{
				return Promise.Resolved ();
			}
		}

		/// <summary>
		/// Handler for the relay's animator event while the open animation plays.
		/// </summary>
		private void PlayOpenSound()
		{
			_soundProvider.SoundsEffects.Done(soundsEffects => 
			{
				_soundService.PlayEffect(soundsEffects.ChestOpeningSound, 0, 0, 0);
			});
		}

		/// <summary>
		/// TutorialCreate builds a FactoryHandler through the container and delegates to it.
		/// </summary>
		public class Factory : Factory<MapEntity, LootCrate> 
		{
			DiContainer _container;

			[Inject]
			public Factory (DiContainer diContainer)
			{
				_container = diContainer;
			}

			public LootCrate TutorialCreate(MapEntity param)
			{
				return _container.Instantiate<FactoryHandler>(new object[] { _container }).TutorialCreate(param);
			}
		}

		/// <summary>
		/// Create supplies the map entity as an extra injection argument. TutorialCreate also
		/// passes the provider bound with the "Tutorial" id, offering it ahead of the container's
		/// ILootCrateProvider binding.
		/// </summary>
		public class FactoryHandler : IFactory<MapEntity, LootCrate>
		{
			readonly DiContainer _container;
			readonly GameObject _prefab;
			ILootCrateProvider _lootCrateProvider;

			[Inject]
			public FactoryHandler (
				DiContainer diContainer,
				GameObject prefab,
				[Inject(Id = "Tutorial")] ILootCrateProvider lootCrateProvider)
			{
				_container = diContainer;
				_prefab = prefab;
				_lootCrateProvider = lootCrateProvider;
			}

			public LootCrate Create(MapEntity param)
			{
				return _container.InstantiatePrefabForComponent<LootCrate>(_prefab, new List<object> { param });
			}

			public LootCrate TutorialCreate(MapEntity param)
			{
				return _container.InstantiatePrefabForComponent<LootCrate>(_prefab, new List<object> { param, _lootCrateProvider });
			}
		}

		/// <summary>
		/// Destroys any previous Animator component, loads this building type's asset from the
		/// models bundle, and builds its level-1 default-skin object at unit scale. It caches the
		/// animator and open relay before resolving and rejects after logging any failure.
		/// </summary>
		public override IPromise SetModel()
		{
            var setModelPromise = new Promise ();
			if (_lootCrateAnimator != null)
            {
				Destroy(_lootCrateAnimator);
				_lootCrateAnimator = null;
            }

			AssetBundleProvider.Models ()
				.Then (assetBundle =>
			{
                return assetBundle.FetchAsset<TileBuildingTypeScriptableObject> (Entity.BuildingType.ToString ());
			}).Then((lootCrateType) => 
			{
                return lootCrateType.RetrieveBuildingGameObject(1, BuildingSkinEnum.Default);
            }).Done((go) =>
            {
                go.transform.localScale = Vector3.one;
                GameObject model = CreateGameObject (go);
                _lootCrateAnimator = model.GetComponentInChildren<Animator>();
				_onOpenLootCrateRelay = model.GetComponentInChildren<OnOpenLootCrateRelay> ();
                setModelPromise.Resolve ();
            },
            ex =>
            {
                Log.Exception (ex.Message, "LootCrate.SetModel");
                setModelPromise.Reject (ex);
            });

			return setModelPromise;
		}

		/// <summary>
		/// Zooms out when the crate is disabled mid-sequence, which releases the view-model
		/// handlers and camera target.
		/// </summary>
		void OnDisable()
		{
			if (_inFocus)
			{
				ZoomOut();
			}
		}
	}
}
