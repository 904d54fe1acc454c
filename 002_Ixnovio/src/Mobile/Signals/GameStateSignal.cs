/*
 * Zenject signal that carries a GameState. It subscribes to itself, so CurrentState keeps the last
 * fired state and holds the default until the first fire.
 */
using Zenject;
using Ixnovio.Mobile.StateMachine;

namespace Ixnovio.Mobile.Signals
{
   public class GameStateSignal : Signal<GameState, GameStateSignal>
   {
      public GameState CurrentState { get; private set; }

      public GameStateSignal()
      {
         // Because this listener is added in the constructor, it runs on every fire, including
         // fires before any outside listener exists.
         Listen(SetCurrentState);
      }

      private void SetCurrentState(GameState gameState)
      {
         CurrentState = gameState;
      }
   }
}
