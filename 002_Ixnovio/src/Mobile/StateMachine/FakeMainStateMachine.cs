/*
 * Acts as the main game state machine by reporting state changes as dialog alerts instead of
 * switching states itself. Zenject calls Inject with the state signal, the module state machine
 * and the dialog service. Unity's Start then calls SetToInit, which fires the serialized default
 * state, attaches ChangeGameState to the signal and initializes the module state machine. Inject
 * must run before Start, since SetToInit reads all three injected fields.
 */
using MonsterLove.StateMachine;
using Ixnovio.Mobile.ZenjectExtensions;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using Zenject;

// Needs to be last import in file
using Ixnovio.Mobile.Signals;

namespace Ixnovio.Mobile.StateMachine {
	public class FakeMainStateMachine : MonoBehaviour, IMainStateMachine {

	    private StateMachine<GameState> _mainGameStateMachine;
	    public StateMachine<GameState> MainGameStateMachine
	    {
		    get
		    {
			    return _mainGameStateMachine;
		    }
	    }

		private GameStateSignal _changeGameStateSignal;

		public GameStateSignal ChangeGameStateSignal
		{
		    get
		    {
			    return _changeGameStateSignal;
		    }
		}

		private IStateMachineBase _moduleStateMachine;
		private IDialogService _dialogService;

		/// <summary>
		/// Chosen in the Unity inspector; SetToInit fires it once as the starting state.
		/// </summary>
		[UnityEngine.SerializeField]
		private GameState _mainGameStateToDefaultTo;

		[Inject]
		public void Inject(
			GameStateSignal changeGameStateSignal,
			IStateMachineBase moduleStateMachine,
			IDialogService dialogService
		)
		{
			InjectSignal(changeGameStateSignal);
			_moduleStateMachine = moduleStateMachine;
			_dialogService = dialogService;
		}

		public void InjectSignal(GameStateSignal changeGameStateSignal)
	    {
		    this._changeGameStateSignal = changeGameStateSignal;
	    }

        public void BindSignals()
        {
			// these one time use, so = is fine, no one else could possibly have bound them
			_changeGameStateSignal = _changeGameStateSignal + this.ChangeGameState;
        }

        void Start() {
            SetToInit();
        }

	    // State Machine Functions
        public void SetToInit()
        {
		    // Fired before BindSignals, so this object's own alert handler is not yet attached
		    // when the starting state goes out.
		    ChangeGameStateSignal.Fire(_mainGameStateToDefaultTo);
	        BindSignals();
			_moduleStateMachine.SetToInit();
	    }

        public void SetToNone()
        {
	        _dialogService.DisplayAlert("Error", "Somehow main game state is none!", false, false);
	    }

	    private void ChangeGameState(GameState state)
	    {
			// Displaying these doesn't work well becuase they trigger themselves
	        _dialogService.DisplayAlert("", "Change Main Game State: " + state, false, false);
	    }

	}
}
