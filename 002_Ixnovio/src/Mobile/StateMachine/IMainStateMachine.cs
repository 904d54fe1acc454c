/*
 * Main game state machine contract: a MonsterLove StateMachine over GameState, changed through a
 * GameStateSignal, with InjectSignal and BindSignals to wire that signal.
 */
using MonsterLove.StateMachine;
using Ixnovio.Mobile.Signals;

namespace Ixnovio.Mobile.StateMachine
{
    public interface IMainStateMachine : IStateMachineBase
    {
        StateMachine<GameState> MainGameStateMachine { get; }
        GameStateSignal ChangeGameStateSignal { get; }

        void InjectSignal(GameStateSignal changeGameStateSignal);
        void BindSignals();
    }
}
