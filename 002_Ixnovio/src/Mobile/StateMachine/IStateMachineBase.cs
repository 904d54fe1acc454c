/*
 * IStateMachineBase only resets a machine to Init or None. The generic IStateMachine pairs a
 * MonsterLove machine over an enum with the signal type that changes it. GameState lists the
 * top-level views.
 */
using System;
using MonsterLove.StateMachine;
using Zenject;

namespace Ixnovio.Mobile.StateMachine
{
    public interface IStateMachineBase
    {
        void SetToInit();
        void SetToNone();
    }

    public interface IStateMachine<TEnum, TSignal> : IStateMachineBase
      where TEnum : struct, IComparable, IConvertible
      where TSignal : ISignalBase
    {
        StateMachine<TEnum> StateMachine { get; }
        TSignal ChangeGameStateSignal { get; }

        void InjectSignal(TSignal changeGameStateSignal);
        void BindSignals();
    }

    public enum GameState
    {
        Init,
        MappingView,
        BaseView,
        AuthenticationView,
        CardDealerView
    }
}
