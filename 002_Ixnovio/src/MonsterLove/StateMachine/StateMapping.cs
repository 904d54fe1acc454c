/*
 * Declares a state-machine contract exposing a MonoBehaviour Component, the current StateMapping
 * and an in-transition flag, plus a two-value StateTransition enum.
 */
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public interface IStateMachine
    {
        MonoBehaviour Component { get; }

        StateMapping CurrentStateMap { get; }

        bool IsInTransition { get; }
    }

    public enum StateTransition
    {
        Safe,
        Overwrite
    }
}
