/*
 * Drives the top-level game flow as a MonsterLove state machine over GameState values, switching
 * which module GameObject is active. Awake resolves each module's interface from its
 * inspector-assigned object, creates the machine and enters Init. Init's handler subscribes the
 * machine to the injected GameStateSignal, hides modules and moves on to AuthenticationView. After
 * that, firing the signal with a GameState changes state. Each state's Enter handler activates its
 * module object and starts that module's own state machine, and each Exit handler stops it and
 * deactivates the object. The installer declares the signal so Zenject can inject it.
 */
using MonsterLove.StateMachine;
using Ixnovio.Common;
using Ixnovio.Mobile.Modules.Authentication;
using Ixnovio.Mobile.Modules.Baseview;
using Ixnovio.Mobile.Modules.CardDealer;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.StateMachine
{
  public class MainStateMachine : MonoBehaviour, IMainStateMachine
  {
    private StateMachine<GameState> _mainGameStateMachine;

    private GameStateSignal _changeGameStateSignal;

    private IDialogService _dialogService;

    [Header("MappingView State")]
    public UnityEngine.GameObject MapperGameObject;

    private IMapper _mapper;

    [Header("BaseView State")]
    public UnityEngine.GameObject BaseViewerGameObject;

    private IBaseViewer _baseViewer;

    [Header("AuthenticationView State")]
    public UnityEngine.GameObject AuthenticationGameObject;

    private IAuthenticator _authenticator;

    [Header("CardDealerView State")]
    public GameObject CardDealerGameObject;

    private ICardDealerModule _cardDealerModule;

    public StateMachine<GameState> MainGameStateMachine
    {
      get
      {
        return _mainGameStateMachine;
      }
    }

    public GameStateSignal ChangeGameStateSignal
    {
      get
      {
        return _changeGameStateSignal;
      }
    }

    [Inject]
    public void Inject(GameStateSignal changeGameStateSignal, IDialogService dialogService)
    {
      InjectSignal(changeGameStateSignal);
      _dialogService = dialogService;
    }

    public void InjectSignal(GameStateSignal changeGameStateSignal)
    {
      _changeGameStateSignal = changeGameStateSignal;
    }

    /// <summary>
    /// All four GameObject fields must be set in the inspector. Their interfaces are resolved
    /// before the machine starts because the later Enter and Exit handlers use them.
    /// </summary>
    private void Awake()
    {
      _mapper = MapperGameObject.GetComponent<IMapper>();
      _baseViewer = BaseViewerGameObject.GetComponent<IBaseViewer>();
      _authenticator = AuthenticationGameObject.GetComponent<IAuthenticator>();
      _cardDealerModule = CardDealerGameObject.GetComponent<ICardDealerModule>();

      // Initialize(this) binds methods named after each GameState plus _Enter or _Exit, such as
      // Init_Enter, to those states.
      _mainGameStateMachine = StateMachine<GameState>.Initialize(this);
      _mainGameStateMachine.ChangeState(GameState.Init);
    }

    public void BindSignals()
    {
      // After this, firing the signal with a GameState calls ChangeState, which runs the current
      // state's Exit handler and then the new state's Enter handler.
      _changeGameStateSignal += _mainGameStateMachine.ChangeState;
    }

    private void DisableAllModuleObjects()
    {
      MapperGameObject.SetActive(false);
      BaseViewerGameObject.SetActive(false);
    }

    /// <summary>
    /// Goes through the signal, so it changes state only once BindSignals has run.
    /// </summary>
    public void SetToInit()
    {
      ChangeGameStateSignal.Fire(GameState.Init);
    }

    public void SetToNone()
    {
      _dialogService.DisplayAlert("Error", "Somehow main game state is none!", false, false);
    }

    private void Init_Enter()
    {
      Log.Trace("Init_Enter", "Main State Machine");

      // Needs the signal to have been injected before this runs.
      BindSignals();
      DisableAllModuleObjects();

      // Init is transient: entering it moves straight on to AuthenticationView.
      _mainGameStateMachine.ChangeState(GameState.AuthenticationView);
    }

    private void MappingView_Enter()
    {
      Log.Trace("MappingView_Enter", "Main State Machine");
      _mapper.MapperGameObject.SetActive(true);
      _mapper.ModuleStateMachine.SetToInit();
    }

    private void MappingView_Exit()
    {
      Log.Trace("MappingView_Exit", "Main State Machine");
      // The module's state machine is set to None while its object is still active, and only then
      // is the object hidden. The Enter handlers mirror this by activating the object first and
      // then calling SetToInit.
      _mapper.ModuleStateMachine.SetToNone();
      _mapper.MapperGameObject.SetActive(false);
    }

    private void BaseView_Enter()
    {
      Log.Trace("BaseView_Enter", "Main State Machine");
      BaseViewerGameObject.SetActive(true);
      _baseViewer.ModuleStateMachine.SetToInit();
    }

    private void BaseView_Exit()
    {
      Log.Trace("BaseView_Exit", "Main State Machine");
      _baseViewer.ModuleStateMachine.SetToNone();
      _baseViewer.Deinitialize();
      BaseViewerGameObject.SetActive(false);
    }

    private void AuthenticationView_Enter()
    {
      Log.Trace("AuthenticationView_Enter", "Main State Machine");
      AuthenticationGameObject.SetActive(true);
      _authenticator.ModuleStateMachine.SetToInit();
    }

    private void AuthenticationView_Exit()
    {
      Log.Trace("AuthenticationView_Exit", "Main State Machine");
      _authenticator.ModuleStateMachine.SetToNone();
      AuthenticationGameObject.SetActive(false);
    }

    private void CardDealerView_Enter()
    {
      Log.Trace("CardDealerView_Enter", "Main State Machine");
      CardDealerGameObject.SetActive(true);
      _cardDealerModule.ModuleStateMachine.SetToInit();
    }

    private void CardDealerView_Exit()
    {
      Log.Trace("CardDealerView_Exit", "Main State Machine");
      _cardDealerModule.ModuleStateMachine.SetToNone();
      CardDealerGameObject.SetActive(false);
    }
  }

  public class MainStateMachineInstaller : MonoInstaller
  {
    public override void InstallBindings()
    {
      // Registers GameStateSignal with the container so that Inject can receive it.
      Container.DeclareSignal<GameStateSignal>();
    }
  }
}
