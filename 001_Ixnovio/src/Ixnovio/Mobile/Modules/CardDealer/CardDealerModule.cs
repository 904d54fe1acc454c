/*
 * Hosts the 3D card dealer scene. Initialize loads the dealer model from the models asset bundle
 * once, parents it under the dealer object, applies the skybox and then places the camera relative
 * to a collider's bounds, reporting load progress along the way. A DrawCardSignal, subscribed at
 * injection, plays the card flip on the loaded model after a short delay. The flip therefore
 * expects Initialize to have finished first, because it looks up the model's first child.
 */
using System;
using Ixnovio.Common;
using Ixnovio.Extensions;
using UnityEngine;
using Zenject;
using UnityEngine.Rendering;
using Ixnovio.Mobile.StateMachine;
using RSG;

namespace Ixnovio.Mobile.Modules.CardDealer
{
	public class CardDealerModule : MonoBehaviour, ICardDealerModule
	{
		[SerializeField]
		private CardDealerStateMachine _cardDealerStateMachine;

		private DrawCardSignal _drawCardSignal;

		[SerializeField]
		private GameObject _cardDealerGameObject;

		[SerializeField]
		private Material _skyboxMaterial;

		private CardDealerCamera _cardDealerCamera;

		private bool _hasSetupDealer;

		public IStateMachineBase ModuleStateMachine { get { return _cardDealerStateMachine; } }

		[Inject]
		private void Inject(CardDealerCamera cardDealerCamera, DrawCardSignal drawCardSignal)
		{
			_cardDealerCamera = cardDealerCamera;
			_drawCardSignal = drawCardSignal;
			_drawCardSignal += OnDrawCard;
		}

		public IPromise Initialize()
		{
			var promise = new Promise();
			// The skybox and camera are set only after the model exists, since camera placement
			// reads a collider under the dealer object.
			SetupCardDealerGameObject().Progress(promise.ReportProgress).Done(() =>
			{
				RenderSettings.skybox = _skyboxMaterial;
				SetupCameraPosition();
				promise.Resolve();
			}, promise.Reject);
			return promise;
		}

		private IPromise SetupCardDealerGameObject()
		{
			var setupCardDealerGameObjectPromise = new Promise();
			if (!_hasSetupDealer)
			{
				// Bundle loading fills progress from 0 to 0.5 and asset fetching from 0.5 to 1, so
				// a fetch at 0.4 reports 0.5 + 0.2 = 0.7.
				AssetBundleProvider.Models().Progress(newProgress => setupCardDealerGameObjectPromise.ReportProgress(newProgress / 2)).
					Then(assetBundle => assetBundle.FetchAsset<GameObject>("DealerSetup")).
					Progress(newProgress => setupCardDealerGameObjectPromise.ReportProgress(0.5f + newProgress / 2)).
					Done(dealerSetup =>
				{
					var dealerSetupInstance = Instantiate(dealerSetup, _cardDealerGameObject.transform);
					dealerSetupInstance.transform.localPosition = new Vector3(0, 0, 0);
					// Gives the first child of the setup instance its idle sigh behaviour.
					dealerSetupInstance.transform.GetChild(0).gameObject.AddComponent<SwamiSigh>();
					// Set only on success, so a failed load is retried by the next Initialize,
					// while a successful one is never instantiated twice.
					_hasSetupDealer = true;
					setupCardDealerGameObjectPromise.Resolve();
				}, setupCardDealerGameObjectPromise.Reject);
			}
			else
			{
				setupCardDealerGameObjectPromise.Resolve();
			}
			return setupCardDealerGameObjectPromise;
		}

		private void SetupCameraPosition()
		{
			var colliderParentBox = _cardDealerGameObject.GetComponentInChildren<Collider>();
			// Top-right-front corner of the collider's world bounds, using maximum x and y and
			// minimum z; a center of (0,1,0) with extents (2,1,3) gives (2,2,-3).
			var localisedParentBoxExtent = new Vector3(colliderParentBox.bounds.center.x + colliderParentBox.bounds.extents.x, colliderParentBox.bounds.center.y + colliderParentBox.bounds.extents.y,
				colliderParentBox.bounds.center.z - colliderParentBox.bounds.extents.z);
			_cardDealerCamera.MoveFowardUntilOutOfView(localisedParentBoxExtent);
		}

		private void OnDrawCard()
		{
			var cardStack = _cardDealerGameObject.transform.GetChild(0).Find("CardStack");
			var cardStackAnimator = cardStack.GetComponent<Animator>();

			var onDrawCardPromiseTimer = new PromiseTimer().Run();
			// Flips the card 0.75 seconds after the draw signal, and stops the timer once the wait
			// resolves.
			onDrawCardPromiseTimer.WaitFor(0.75f).Then(() =>
			{
				onDrawCardPromiseTimer.Stop();
			}).Done(() =>
			{
				cardStackAnimator.SetTrigger("FlipCard");
			});
		}
	}
}
