/*
 * Card dealer module contract: an Initialize that returns a promise, plus the state machine for
 * the module.
 */
using RSG;
using Ixnovio.Mobile.StateMachine;

namespace Ixnovio.Mobile.Modules.CardDealer
{
    public interface ICardDealerModule
    {
        IStateMachineBase ModuleStateMachine { get; }
        IPromise Initialize();
    }
}
