// Stand-in for the MonsterLove state machine (namespace MonsterLove.StateMachine), written from the game's calls.
// IStateMachine and StateTransition come from 002_Ixnovio/src/MonsterLove/StateMachine/StateMapping.cs.
// Each state is entered and left through the owner's methods named "<State>_Enter" and "<State>_Exit"
// (any access, no parameters, declared on the owner's class or a base). One that returns IEnumerator
// runs as a coroutine of the owner, and the machine stays in transition until it ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    /// <summary>The callbacks the owner declares for one state.</summary>
    public class StateMapping
    {
        internal Action Enter;
        internal Func<IEnumerator> EnterRoutine;
        internal Action Exit;
        internal Func<IEnumerator> ExitRoutine;

        public StateMapping(object state)
        {
            State = state;
        }

        public object State { get; }
    }

    public class StateMachine<T> : IStateMachine where T : struct, IConvertible, IComparable
    {
        private readonly Dictionary<T, StateMapping> _states = new Dictionary<T, StateMapping>();
        private StateMapping _current;
        private StateMapping _last;
        private Coroutine _transition;
        private int _transitionId;
        private T? _queued;

        private StateMachine(MonoBehaviour component)
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException($"{typeof(T).Name} must be an enum");
            }

            Component = component;
            foreach (T state in Enum.GetValues(typeof(T)))
            {
                if (_states.ContainsKey(state))
                {
                    continue;
                }

                var mapping = new StateMapping(state);
                var name = state.ToString();
                Bind(FindMethod(name + "_Enter"), out mapping.Enter, out mapping.EnterRoutine);
                Bind(FindMethod(name + "_Exit"), out mapping.Exit, out mapping.ExitRoutine);
                _states[state] = mapping;
            }
        }

        public MonoBehaviour Component { get; }

        public StateMapping CurrentStateMap => _current;

        /// <summary>True while an Enter or Exit coroutine runs.</summary>
        public bool IsInTransition { get; private set; }

        public T State
        {
            get
            {
                if (_current == null)
                {
                    throw new InvalidOperationException("The state machine has not entered a state yet");
                }
                return (T)_current.State;
            }
        }

        /// <summary>The state before the current one; the enum's default before there is one.</summary>
        public T LastState => _last == null ? default(T) : (T)_last.State;

        public static StateMachine<T> Initialize(MonoBehaviour component)
        {
            return new StateMachine<T>(component);
        }

        public static StateMachine<T> Initialize(MonoBehaviour component, T startState)
        {
            var machine = new StateMachine<T>(component);
            machine.ChangeState(startState);
            return machine;
        }

        public void ChangeState(T newState)
        {
            ChangeState(newState, StateTransition.Safe);
        }

        /// <summary>
        /// Safe waits for a running transition to end, then changes (the latest request wins);
        /// Overwrite stops it and changes at once. A change to the current state is ignored.
        /// </summary>
        public void ChangeState(T newState, StateTransition transition)
        {
            if (!_states.TryGetValue(newState, out var next))
            {
                throw new ArgumentException($"No state {newState} in {typeof(T).Name}");
            }

            _queued = null;
            if (next == _current)
            {
                return;
            }

            if (IsInTransition)
            {
                if (transition == StateTransition.Safe)
                {
                    _queued = newState;
                    return;
                }

                if (_transition != null)
                {
                    Component.StopCoroutine(_transition);
                }
                _transition = null;
                _transitionId++;
                IsInTransition = false;
            }

            if ((_current != null && _current.ExitRoutine != null) || next.EnterRoutine != null)
            {
                IsInTransition = true;
                var id = ++_transitionId;
                var coroutine = Component.StartCoroutine(Transition(next, id));
                // The coroutine may already have ended inside StartCoroutine.
                if (IsInTransition && id == _transitionId)
                {
                    _transition = coroutine;
                }
                return;
            }

            _current?.Exit?.Invoke();
            _last = _current;
            _current = next;
            next.Enter?.Invoke();
        }

        private IEnumerator Transition(StateMapping next, int id)
        {
            if (_current?.ExitRoutine != null)
            {
                var exit = _current.ExitRoutine();
                while (exit.MoveNext() && id == _transitionId)
                {
                    yield return exit.Current;
                }
            }
            else
            {
                _current?.Exit?.Invoke();
            }

            if (id != _transitionId)
            {
                yield break;
            }

            _last = _current;
            _current = next;
            if (next.EnterRoutine != null)
            {
                var enter = next.EnterRoutine();
                while (enter.MoveNext() && id == _transitionId)
                {
                    yield return enter.Current;
                }
            }
            else
            {
                next.Enter?.Invoke();
            }

            // An Overwrite change made meanwhile has taken over.
            if (id != _transitionId)
            {
                yield break;
            }

            _transition = null;
            IsInTransition = false;
            if (_queued.HasValue)
            {
                var queued = _queued.Value;
                _queued = null;
                ChangeState(queued, StateTransition.Safe);
            }
        }

        private MethodInfo FindMethod(string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = Component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        private void Bind(MethodInfo method, out Action call, out Func<IEnumerator> routine)
        {
            call = null;
            routine = null;
            if (method == null)
            {
                return;
            }

            if (method.ReturnType == typeof(IEnumerator))
            {
                routine = (Func<IEnumerator>)method.CreateDelegate(typeof(Func<IEnumerator>), Component);
            }
            else if (method.ReturnType == typeof(void))
            {
                call = (Action)method.CreateDelegate(typeof(Action), Component);
            }
        }
    }
}
