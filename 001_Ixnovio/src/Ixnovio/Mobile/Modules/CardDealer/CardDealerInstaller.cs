/*
 * Wires the card dealer into the Zenject container. Scene-assigned components are bound as
 * instances, and the live provider and view models are bound as singletons. A tutorial variant of
 * the provider, the state signal and the buy-card view model is bound under the "Tutorial" id. The
 * tutorial view model comes from a factory method that relays its state changes to the main state
 * signal, except that a None state shows a red message instead of being forwarded.
 */
using Ixnovio.Mobile.StateMachine;
using UnityEngine;
using Zenject;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Mobile.Signals;

namespace Ixnovio.Mobile.Modules.CardDealer
{
	public class CardDealerInstaller : MonoInstaller
	{
		[SerializeField]
		private CardDealerModule _cardDealerModule;

		[SerializeField]
		private CardDealerStateMachine _cardDealerStateMachine;

		[SerializeField]
		private CardDealerCamera _cardDealerCamera;

		private BuyCardViewModel _tutorialFakeBuyCardViewModel;

		public override void InstallBindings()
		{
			Container.DeclareSignal<CardDealerStateSignal>();
			Container.DeclareSignal<DrawCardSignal>();

			// Bound only for FakeMainStateMachine, so other consumers of IStateMachineBase do not
			// receive the dealer's state machine.
			Container.Bind<IStateMachineBase>().FromInstance(_cardDealerStateMachine).WhenInjectedInto<FakeMainStateMachine>();
			Container.Bind<ICardDealerModule>().FromInstance(_cardDealerModule);

			Container.Bind<CardDealerCamera>().FromInstance(_cardDealerCamera);

			Container.Bind<ICardDealerProvider>().To<CardDealerProviderBridge>().AsSingle();

			Container.Bind<ICardDealerProvider>().WithId("Tutorial").To<TutorialCardDealerProvider>().AsSingle();
			Container.Bind<BuyCardViewModel>().WithId("Tutorial").FromMethod(GetTutorialBuyCardViewModel);
			Container.DeclareSignal<CardDealerStateSignal>().WithId("Tutorial");

			Container.Bind<BuyCardViewModel>().AsSingle();
			// Also exposes the view model as ITickable so Zenject ticks it every frame.
			Container.Bind<ITickable>().To<BuyCardViewModel>().AsSingle();
			Container.Bind<PurchasedCardViewModel>().AsSingle();
		}

		private BuyCardViewModel GetTutorialBuyCardViewModel(InjectContext injectContext)
		{
			var dialogService = injectContext.Container.Resolve<IDialogService>();
			var tutorialCardDealerProvider = injectContext.Container.ResolveId<ICardDealerProvider>("Tutorial");
			var gameStateSignal = new GameStateSignal();
			var cardDialerStateChanged = injectContext.Container.Resolve<CardDealerStateSignal>();
			var cardDealerStateChanged = injectContext.Container.ResolveId<CardDealerStateSignal>("Tutorial");
			// Filters the tutorial state: a change to None is blocked with a red message, and
			// every other state passes to the main signal.
			cardDealerStateChanged += cardDealerState =>
			{
				if (cardDealerState == CardDealerState.None)
				{
					dialogService.ShowText("Draw your card first before leaving.", 1,
						Color.red, false);

					return;
				}
				cardDialerStateChanged.Fire(cardDealerState);
			};

			// Built once and cached in the field, so every later resolve of the tutorial view
			// model returns the same instance.
			if (_tutorialFakeBuyCardViewModel == null) _tutorialFakeBuyCardViewModel = injectContext.Container.Instantiate<BuyCardViewModel>(new object[] { tutorialCardDealerProvider, gameStateSignal, cardDealerStateChanged });

			return _tutorialFakeBuyCardViewModel;
		}
	}
}
