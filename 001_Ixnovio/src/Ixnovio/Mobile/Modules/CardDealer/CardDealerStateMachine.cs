/*
 * Drives the card dealer screen as a MonsterLove state machine, whose states are entered and left
 * through methods named after each CardDealerState, such as Init_Enter or InAppPurchaseShop_Exit.
 * Init_Enter loads the module and the dealer data while reporting combined progress to the loading
 * screen. It takes the dealer data from the tutorial provider while a tutorial runs. It then moves
 * to BuyCard or TutorialDynamic, or fires AuthenticationView if either load failed. State changes
 * arrive through ChangeGameStateSignal, which Awake binds to the machine, so views, providers and
 * tutorial callbacks fire the signal instead of calling ChangeState. Each Enter method picks which
 * view models MainUIViewModel shows.
 */
using System;
using System.Collections;
using System.Linq;
using MonsterLove.StateMachine;
using RSG;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using Ixnovio.Mobile.UI.LoadingScreen;
using Ixnovio.Tutorial;
using UnityEngine;
using Ixnovio.Mobile.Sounds;
using Ixnovio.Mobile.Modules.Main;
using Zenject;
using Ixnovio.Common;
using Ixnovio.Mobile.Signals;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    /// <summary>
    /// Implements IStateMachine so outside code can reset the machine with SetToInit or SetToNone
    /// and reach it through ChangeGameStateSignal.
    /// </summary>
    public class CardDealerStateMachine : MonoBehaviour, IStateMachine<CardDealerState, CardDealerStateSignal>
    {
        ICardDealerModule _cardDealerModule;
        IDialogService _dialogService;
        ICardDealerProvider _cardDealerProvider;
        private ILoadingScreenService _loadingScreenService;
        ITextProvider _textProvider;
        GameStateSignal _gameStateSignal;

        ISoundProvider _soundProvider;
        ISoundService _soundService;

        private ICardDealerProvider _tutorialCardDealerProvider;
        private ITutorialService _tutorialService;
        private BuyCardViewModel _tutorialFakeBuyCardViewModel;
        /// <summary>
        /// Set once the dealer greeting has been shown, so BuyCard and TutorialDrawFreeCard greet
        /// only once; Init_Enter resets it, so each new Init greets again.
        /// </summary>
        private bool _hasSaidEnterDialogue;

        public StateMachine<CardDealerState> StateMachine { get; private set; }
        public CardDealerStateSignal ChangeGameStateSignal { get; private set; }

        /// <summary>
        /// Zenject calls this with the bindings; the parameter tagged Id = "Tutorial" receives a
        /// separate tutorial binding of the same interface. Subscribing to OnTutorialWantsSubState
        /// here means tutorial requests are heard whatever the current state, and the handler
        /// filters them.
        /// </summary>
        [Inject]
        void Inject(CardDealerStateSignal changeGameStateSignal, ICardDealerModule cardDealerModule,
            IDialogService dialogService, ICardDealerProvider cardDealerProvider,
            MainUIViewModel mainUIViewModel,
            ILoadingScreenService loadingScreenService,
            GameStateSignal gameStateSignal,
            ISoundProvider soundProvider,
            ISoundService soundService,
            ITextProvider textProvider,
            ITutorialService tutorialService,
            LoadingScreenViewModel loadingScreenViewModel,
            [Inject(Id = "Tutorial")] ICardDealerProvider tutorialCardDealerProvider)
        {
            InjectSignal(changeGameStateSignal);
            _cardDealerModule = cardDealerModule;
            _dialogService = dialogService;
            _cardDealerProvider = cardDealerProvider;
            _mainUIViewModel = mainUIViewModel;
            _loadingScreenService = loadingScreenService;
            _gameStateSignal = gameStateSignal;
            _soundProvider = soundProvider;
            _soundService = soundService;
            _textProvider = textProvider;
            _tutorialService = tutorialService;
            _loadingScreenViewModel = loadingScreenViewModel;

            _tutorialCardDealerProvider = tutorialCardDealerProvider;

            _tutorialService.OnTutorialWantsSubState += TutorialService_OnTutorialWantsSubState;
        }

        /// <summary>
        /// Handles a tutorial request for a card dealer sub-state and ignores it unless the current
        /// tutorial stage belongs to CardDealerView. The watcher is kept so
        /// TutorialReceivedFirstAxeman_Exit can call Finish on it later.
        /// </summary>
        private void TutorialService_OnTutorialWantsSubState(TutorialWantSubStateWatcher tutorialWantSubStateWatcher)
        {
            if (_tutorialService.CurrentStage?.MainGameState != GameState.CardDealerView)
            {
                return;
            }

            _tutorialWantSubstateWatcher = tutorialWantSubStateWatcher;

            // Polls each update until the machine sits in TutorialDynamic with no transition
            // running, so a request that arrives during Init or another state waits instead of
            // interrupting it; the timer is then stopped and the wanted sub-state, a uint, is cast
            // to CardDealerState and fired through the signal.
            var stop = new PromiseTimer().Run();

            //  Test if we're in darw card dealer stage, if not wait, fire off the signal to cause the state to change, with the wanted sub state
            stop.WaitUntil((timeData) => this.StateMachine.State == CardDealerState.TutorialDynamic &&
                this.StateMachine.IsInTransition == false)
                .Then(() => stop.Stop())
                .Then(() => Promise<uint>.Resolved(_tutorialService.WantedSubState()))
                .Done(wantedSubState =>
                {
                    ChangeGameStateSignal.Fire((CardDealerState)wantedSubState);
                });
        }

        //Card Dealer Views
        BuyCardViewModel _buyCardViewModel;        
        ResourceBarsViewModel _resourceBarsViewModel;
        PurchasedCardViewModel _purchasedCardViewModel;

        //Premium Shop
        InAppPurchaseShopViewModel _inAppPurchaseShopViewModel;
        /// <summary>
        /// Stays null until a tutorial request for CardDealerView arrives, which is why
        /// TutorialReceivedFirstAxeman_Exit calls Finish through a null-conditional.
        /// </summary>
        private TutorialWantSubStateWatcher _tutorialWantSubstateWatcher;

        /// <summary>
        /// Second injection method for the view models; the Tutorial-tagged BuyCardViewModel is
        /// kept apart and shown only in TutorialDrawFreeCard.
        /// </summary>
        [Inject]
        void InjectViewModels(BuyCardViewModel buyCardViewModel,           
            ResourceBarsViewModel resourceBarsViewModel,
            PurchasedCardViewModel purchasedCardViewModel,
            InAppPurchaseShopViewModel inAppPurchaseShopViewModel,
            [Inject(Id = "Tutorial")] BuyCardViewModel tutorialBuyCardViewModel)
        {
            _buyCardViewModel = buyCardViewModel;            
            _resourceBarsViewModel = resourceBarsViewModel;
            _purchasedCardViewModel = purchasedCardViewModel;
            _inAppPurchaseShopViewModel = inAppPurchaseShopViewModel; ;
            _tutorialFakeBuyCardViewModel = tutorialBuyCardViewModel;
        }

        public void InjectSignal(CardDealerStateSignal changeGameStateSignal)
        {
            ChangeGameStateSignal = changeGameStateSignal;
        }

        /// <summary>
        /// Subscribes the machine's ChangeState to the signal, so firing it with a state changes
        /// state; ChangeGameStateSignal must already be stored by InjectSignal. OnDestroy removes
        /// the same handler.
        /// </summary>
        public void BindSignals()
        {
            ChangeGameStateSignal += StateMachine.ChangeState;
        }

        /// <summary>
        /// StateTransition.Overwrite lets this reset replace a transition that is still running
        /// rather than wait for it.
        /// </summary>
        public void SetToInit()
        {            
            StateMachine.ChangeState(CardDealerState.Init, StateTransition.Overwrite);
        }

        /// <summary>
        /// Uses Overwrite like SetToInit, so None is entered even in the middle of another
        /// transition.
        /// </summary>
        public void SetToNone()
        {          
            StateMachine.ChangeState(CardDealerState.None, StateTransition.Overwrite);
        }

        void Awake()
        {
            // Starts in None, so nothing is shown until SetToInit or the signal moves the machine
            // on.
            StateMachine = StateMachine<CardDealerState>.Initialize(this, CardDealerState.None);
            BindSignals();
        }

        void OnDestroy()
        {
            ChangeGameStateSignal -= StateMachine.ChangeState;
        }

        /// <summary>
        /// Returns IEnumerator so the state machine runs it as a coroutine, letting it wait frame
        /// by frame for the two asynchronous loads below.
        /// </summary>
        IEnumerator Init_Enter()
        {
            _loadingScreenService.Create("CardDealerInit");
            RenderSettings.fog = false;
            Log.Trace("Init_Enter", "CardDealer State Machine");
            // Hooks the rune icon up to open the in-app shop; None_Enter removes this handler, so
            // Init and None are expected to alternate.
            BindPlayerViewModelEvents();
            bool hasError = false;

            float cardDealerInitProgress = 0f;
            float cardDealerRetrieveProgress = 0f;

            // Each load counts for half of the bar and the total is scaled to 0.98, so the bar
            // never reads full until both finish; for example, init at 1.0 and retrieve at 0.5
            // give (0.5 + 0.25) × 0.98 = 0.735.
            Action reportProgress = () => {
                _loadingScreenService.ReportProgress("CardDealerInit",
                    (cardDealerInitProgress / 2f + cardDealerRetrieveProgress / 2f) * 0.98f);
            };

            // Audio runs apart from loading: once the loading screen is gone, music stops and the
            // shop entry effect plays, and the card dealer music is set only after the effect's
            // clip length has passed. A failure to get the effects is only logged.
            _soundProvider.SoundsEffects
                .Done(soundsEffects =>
                {
                    var loadingScreenPromiseTimer = new PromiseTimer().Run();
                    loadingScreenPromiseTimer.WaitUntil(timeData => !_loadingScreenService.IsActive)
                    .Done(() =>
                    {                        
                        loadingScreenPromiseTimer.Stop();

                        _soundService.StopMusic();

                        _soundService.PlayEffect(soundsEffects.EnterCardDealerShopSound)
                            .Done(effect =>
                            {
                                IPromiseTimer soundEffectPromiseTimer = new PromiseTimer().Run();
                                soundEffectPromiseTimer.WaitFor(effect.ClipLength)
                                    .Done(() =>
                                    {
                                        soundEffectPromiseTimer.Stop();
                                        _soundProvider.SoundsMusic
                                        .Done(soundsMusic => _soundService.SetMusic(soundsMusic.CardDealerMusic));
                                    });
                            });

                        
                    });
                }, ex => Log.Exception(ex.Message, "CardDealerStateMachine.Init_Enter"));

            _hasSaidEnterDialogue = false;

            bool isModuleInitialized = false;
            // The failure handler also sets isModuleInitialized so the wait loop below still ends,
            // while hasError records the failure.
            _cardDealerModule.Initialize().Progress(newCardDealerInitProgress => {
                cardDealerInitProgress = newCardDealerInitProgress;
                reportProgress();
            }).Done(()=> { isModuleInitialized = true; },
                ex=>
                {
                    hasError = true;
                    Log.Exception(ex.Message, "CardDealerStateMachine.Init_Enter() - _cardDealerModule.Initialize() Failed!");
                    isModuleInitialized = true;
                });

            bool hasGottenCardDealer = false;            
            // During a tutorial the Tutorial-bound provider is used instead; its data gives no
            // cost and a reset time of DateTime.MinValue.
            ICardDealerProvider cardDealerProviderToUse = _cardDealerProvider;

            if (_tutorialService.IsInTutorial)
            {
                cardDealerProviderToUse = _tutorialCardDealerProvider;
            }

            cardDealerProviderToUse.GetCardDealer()
                .Progress(newCardDealerRetrieveProgress => {
                    cardDealerRetrieveProgress = newCardDealerRetrieveProgress;
                    reportProgress();
            }).Done(cardDealerRetrieve => {
                // Only the first cost resource's value becomes the price; an empty cost list gives
                // a price of 0.
                if (cardDealerRetrieve.Cost.Any())
                {
                    _buyCardViewModel.CardPrice = cardDealerRetrieve.Cost.First().ResourceValue;
                } else
                {
                    _buyCardViewModel.CardPrice = 0;
                }                

                _buyCardViewModel.NextFreeCardTime = cardDealerRetrieve.NextReset;
                hasGottenCardDealer = true;
            }, ex => {
                hasError = true;
                Log.Exception(ex.Message, "CardDealerStateMachine.Init_Enter() - _cardDealerProvider.GetCardDealer() Failed!");
                hasGottenCardDealer = true;
            });

            // Yields one frame at a time until both loads have completed or failed; each failure
            // handler sets its flag too, so a failed load cannot stall this loop.
            while (!isModuleInitialized || !hasGottenCardDealer) { yield return null; }

           if (hasError)
            {
                // Any load failure sends the whole game to AuthenticationView and closes the
                // loading report at 1.0 instead of entering a card dealer state.
                _gameStateSignal.Fire(GameState.AuthenticationView);
                _loadingScreenService.ReportProgress("CardDealerInit", 1.0f);
            }
            else
            {
               
                _loadingScreenService.ReportProgress("CardDealerInit", 1.0f);                

                // In a tutorial the machine goes to TutorialDynamic and waits there for the
                // tutorial to request a sub-state; otherwise the normal BuyCard screen opens.
                if (_tutorialService.IsInTutorial)
                {
                    ChangeGameStateSignal.Fire(CardDealerState.TutorialDynamic);
                } else
                {                    
                    ChangeGameStateSignal.Fire(CardDealerState.BuyCard);
                }
            }
        }
        
        void Init_Exit()
        {
            Log.Trace("Init_Exit", "CardDealer State Machine");
        }
        #region BuyCard

        void BuyCard_Enter()
        {
            Log.Trace("BuyCard_Enter", "CardDealer State Machine");
            // Activates the buy view together with the resource bars, whose rune icon leads to the
            // in-app shop.
            _mainUIViewModel.SetActiveViews(
                new ViewModel[]
                {
                    _buyCardViewModel,                    
                    _resourceBarsViewModel
                });

            // Waits 0.85 s and then shows the CardDealerEnter text in a dealer dialogue, unless it
            // has already been shown since the last Init.
            var pt = new PromiseTimer();
            pt.Run();
            pt.WaitFor(0.85f)
                .Then(() => pt.Stop())
                .Done(() =>
            {
                if (!_hasSaidEnterDialogue)
                {
                    _textProvider.GetText("CardDealerEnter")
                        .Done(greeting =>
                        {
                            var characterTextPage = new CharacterTextPage
                            {
                                FullScreenPress = false,
                                LeftCharacterActive = true,
                                Position = 0f,
                                LeftCharacterPortrait = CharacterPortraitEnum.CardDealerDefault,
                                Text = greeting
                            };
                            _dialogService.ShowCharacterText(characterTextPage);
                            _hasSaidEnterDialogue = true;
                        }, ex =>
                        {
                            Log.Exception(ex.Message, "_textProvider.GetText(\"CardDealerEnter\") Failed");
                            // If the text cannot be fetched, the same page is shown with built-in
                            // English text, and the flag is still set so the greeting is not tried
                            // again.
                            var characterTextPage = new CharacterTextPage
                            {
                                FullScreenPress = false,
                                LeftCharacterActive = true,
                                Position = 0f,
                                LeftCharacterPortrait = CharacterPortraitEnum.CardDealerDefault,
                                Text = "Welcome! What mysterious mercenary will you uncover today?"
                            };
                            _dialogService.ShowCharacterText(characterTextPage);
                            _hasSaidEnterDialogue = true;
                        });
                }
            });
        }

        #endregion BuyCard

        MainUIViewModel _mainUIViewModel;        

        /// <summary>
        /// Reached after a card purchase; advances the dealer dialogue to its next page and
        /// switches the screen to the purchased card view.
        /// </summary>
        void PurchasedCard_Enter()
        {
            Log.Trace("PurchasedCard_Enter", "CardDealer State Machine");
            _dialogService.ShowNextCharacterText();
            _mainUIViewModel.SetActiveViews(
                new ViewModel[]
                {
                    _purchasedCardViewModel
                });
        }

        void PurchasedCard_Exit()
        {
            Log.Trace("PurchasedCard_Exit", "CardDealer State Machine");
        }
        #region InAppPurchaseShop
        /// <summary>
        /// The exit handler is added on every entry and removed in InAppPurchaseShop_Exit, so each
        /// visit holds one subscription.
        /// </summary>
        void InAppPurchaseShop_Enter()
        {
            Log.Trace("InAppPurchaseShope_Enter", "CardDealer State Machine");
            _inAppPurchaseShopViewModel.OnExitButtonPressedEvent += OnInAppPurchaseShopExitPressed;

            _mainUIViewModel.SetActiveViews(
                new ViewModel[] { _inAppPurchaseShopViewModel });
        }

        void InAppPurchaseShop_Exit()
        {
            Log.Trace("InAppPurchaseShop_Exit", "CardDealer State Machine");
            _inAppPurchaseShopViewModel.OnExitButtonPressedEvent -= OnInAppPurchaseShopExitPressed;
            // Takes the shop view off screen when leaving this state.
            _mainUIViewModel.RemoveView(_inAppPurchaseShopViewModel);
        }

        /// <summary>
        /// Returns to whichever state was active before the shop, for example BuyCard when the shop
        /// was opened from its rune icon.
        /// </summary>
        private void OnInAppPurchaseShopExitPressed()
        {
            ChangeGameStateSignal.Fire(StateMachine.LastState);
        }

        #endregion InAppPurchaseShop

        /// <summary>
        /// Drops the rune icon handler added in Init_Enter and clears every view.
        /// </summary>
        void None_Enter()
        {
            UnbindPlayerViewModelEvents();
            _mainUIViewModel.RemoveAllViews();
        }

        LoadingScreenViewModel _loadingScreenViewModel;

        /// <summary>
        /// Idle tutorial state: clears every view, and TutorialService_OnTutorialWantsSubState only
        /// fires its wanted sub-state once the machine rests here.
        /// </summary>
        void TutorialDynamic_Enter()
        {
            Log.Trace("TutorialDynamic_Enter", "CardDealer State Machine");

            _mainUIViewModel.RemoveAllViews();
        }

        /// <summary>
        /// Tutorial counterpart of BuyCard_Enter: shows the Tutorial-bound buy view instead of the
        /// real one and greets once after 0.85 s, sharing _hasSaidEnterDialogue with BuyCard.
        /// </summary>
        void TutorialDrawFreeCard_Enter()
        {
            Log.Trace("TutorialDrawFreeCard_Enter", "CardDealer State Machine");
            _mainUIViewModel.SetActiveViews(
                new ViewModel[]
                {
                    _tutorialFakeBuyCardViewModel                    
                });

            var pt = new PromiseTimer();
            pt.Run();
            pt.WaitFor(0.85f)
                .Then(() => pt.Stop())
                .Done(() =>
                {
                    if (!_hasSaidEnterDialogue)
                    {
                        _textProvider.GetText("CardDealerEnter")
                            .Done(greeting =>
                            {
                                var characterTextPage = new CharacterTextPage
                                {
                                    FullScreenPress = false,
                                    LeftCharacterActive = true,
                                    Position = 0f,
                                    LeftCharacterPortrait = CharacterPortraitEnum.CardDealerDefault,
                                    Text = greeting
                                };
                                _dialogService.ShowCharacterText(characterTextPage);
                                _hasSaidEnterDialogue = true;
                            });
                    }
                });
        }

        /// <summary>
        /// Fired by TutorialCardDealerProvider.BuyCard after the scripted purchase; like
        /// PurchasedCard_Enter, it advances the dialogue and shows the purchased card view.
        /// </summary>
        void TutorialReceivedFirstAxeman_Enter()
        {
            Log.Trace("TutorialReceivedFirstAxeman_Enter", "CardDealer State Machine");
            _dialogService.ShowNextCharacterText();
            _mainUIViewModel.SetActiveViews(
                new ViewModel[]
                {
                    _purchasedCardViewModel
                });
        }

        void TutorialReceivedFirstAxeman_Exit()
        {
            Log.Trace("TutorialReceivedFirstAxeman_Exit", "CardDealer State Machine");

            // The move back to TutorialDynamic waits until at least one update has passed, so it
            // is requested after this exit rather than during the transition that called it; the
            // stored tutorial watcher, if any, is then told the sub-state is finished.
            var gotoTutorialDynamicStatePromiseTimer = new PromiseTimer().Run();
            gotoTutorialDynamicStatePromiseTimer.WaitUntil(timeData => timeData.elapsedUpdates >= 1)
            .Then(() => gotoTutorialDynamicStatePromiseTimer.Stop())
            .Done(() => {
                ChangeGameStateSignal.Fire(CardDealerState.TutorialDynamic);

                _tutorialWantSubstateWatcher?.Finish();
            });
        }

        private void BindPlayerViewModelEvents()
        {
            _resourceBarsViewModel.OnRuneIconPressedAction += OnRuneIconClicked;
        }

        /// <summary>
        /// Any exception while removing the handler is caught and ignored, so None_Enter still goes
        /// on to clear the views.
        /// </summary>
        private void UnbindPlayerViewModelEvents()
        {
            try
            {
                _resourceBarsViewModel.OnRuneIconPressedAction -= OnRuneIconClicked;
            } catch(Exception)
            {
            }

        }

        /// <summary>
        /// Opens the in-app purchase shop when the rune icon on the resource bars is pressed.
        /// </summary>
        private void OnRuneIconClicked()
        {
            ChangeGameStateSignal.Fire(CardDealerState.InAppPurchaseShop);
        }
    }
}
