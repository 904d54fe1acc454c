/*
 * Animates numeric values from a start to a target over a set time, one step per Tick. CountTo
 * registers a value with its setter callback and returns a promise. Tick advances each registered
 * value by ITime.DeltaTime, interpolates linearly and pushes the result through the callback. When
 * a value reaches its target, Tick writes the exact target, resolves the promise and drops the
 * entry. Tick walks a copy of the registered list so entries can be removed mid-loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RSG;
using Ixnovio.Mobile.Time;
using Zenject;

namespace Ixnovio.Mobile.UI
{
    public class TickableCountLerpController : ICountLerpController, ITickable
    {
        private interface IPropertyToUpdate
        {
            void SetValue(decimal value);
			decimal CurValue { get; set; }
			decimal DesiredValue { get; }
			decimal StartingValue { get; }
			float TimeToTake { get; }
			float CurTime { get; set; }
		    bool IsFinished { get; }
            void Finish();
        }
        private class PropertyToUpdateInt : IPropertyToUpdate
		{
			public Action<int> SetValueAction;
            private Promise _onFinishPromise;
			public decimal CurValue { get; set; }
			public decimal DesiredValue { get; }
			public decimal StartingValue { get; }
			public float TimeToTake { get; }
			public float CurTime { get; set; }
			/// <summary>
			/// Handles both directions: counting up ends once CurValue reaches or passes the
			/// target, and counting down ends once it reaches or falls below it. When the start
			/// equals the target, the entry finishes on its first tick.
			/// </summary>
			public bool IsFinished
			{
				get
				{
					return (StartingValue <= DesiredValue && CurValue >= DesiredValue) || (StartingValue > DesiredValue && CurValue <= DesiredValue);
				}
			}

			public PropertyToUpdateInt(Action<int> setValue, int startingValue, int desiredValue, float timeToTake, Promise resolveOnFinish)
			{
				SetValueAction = setValue;
				StartingValue = startingValue;
				CurValue = startingValue;
				DesiredValue = desiredValue;
				TimeToTake = timeToTake;
                _onFinishPromise = resolveOnFinish;
			}

			public void SetValue(decimal value)
			{
				// Rounds up, so counting from 0 to 10 shows 4 when the lerp gives 3.2; Finish
				// writes the exact target.
				SetValueAction(decimal.ToInt32(decimal.Ceiling(value)));
			}

			public void Finish()
			{
				// Acts at most once, because the promise must still be pending.
				if (IsFinished && _onFinishPromise.CurState == PromiseState.Pending)
				{
					SetValueAction((int)DesiredValue);
					_onFinishPromise.Resolve();
				}
			}
		}
        private class PropertyToUpdateDecimal : IPropertyToUpdate
        {
            public Action<decimal> SetValueAction;
            private Promise _onFinishPromise;
            public decimal CurValue { get; set; }
            public decimal DesiredValue { get; }
            public decimal StartingValue { get; }
            public float TimeToTake { get; }
            public float CurTime { get; set; }
            public bool IsFinished
            {
                get
                {
                    return (StartingValue <= DesiredValue && CurValue >= DesiredValue) || (StartingValue > DesiredValue && CurValue <= DesiredValue);
                }
            }

            public PropertyToUpdateDecimal(Action<decimal> setValue, decimal startingValue, decimal desiredValue, float timeToTake, Promise resolveOnFinish)
            {
                SetValueAction = setValue;
                StartingValue = startingValue;
                CurValue = startingValue;
                DesiredValue = desiredValue;
                TimeToTake = timeToTake;
                _onFinishPromise = resolveOnFinish;
            }

            public void SetValue(decimal value)
            {
                SetValueAction(value);
            }

            public void Finish()
            {
                if (IsFinished && _onFinishPromise.CurState == PromiseState.Pending)
                {
                    SetValueAction(DesiredValue);
                    _onFinishPromise.Resolve();
                }
            }
        }

		/// <summary>
		/// Entries still animating; CountTo adds them and Tick removes them.
		/// </summary>
		private List<IPropertyToUpdate> _propertiesToUpdate = new List<IPropertyToUpdate>();
        private ITime _time;
        /// <summary>
        /// Snapshot of _propertiesToUpdate that Tick iterates, because removing from a List during
        /// its own foreach throws.
        /// </summary>
        private List<IPropertyToUpdate> _propertiesToIterate;
        /// <summary>
        /// Set by CountTo so the next Tick rebuilds the snapshot even when the count happens to
        /// match, as when one entry finished and another was added.
        /// </summary>
        private bool _updatePropertiesToIterate;

        public TickableCountLerpController(ITime time)
        {
            _time = time;
        }

        public void Tick()
        {
            if(_propertiesToUpdate.Count > 0)
            {
                // A count change after a removal also forces a rebuild, so finished entries drop
                // out of the snapshot on the next tick.
                if (_propertiesToIterate == null || _propertiesToIterate.Count != _propertiesToUpdate.Count || _updatePropertiesToIterate)
                {
                    _propertiesToIterate = _propertiesToUpdate.ToList();
                    _updatePropertiesToIterate = false;
                }

                foreach(var prop in _propertiesToIterate)
                {
                    prop.CurTime += _time.DeltaTime;
                    // DecimalLerp clamps the time fraction, so once CurTime reaches TimeToTake the
                    // result is DesiredValue and the entry counts as finished. A TimeToTake of
                    // zero makes the fraction infinite after any positive delta, which clamps to 1
                    // and finishes the entry at once.
                    prop.CurValue = DecimalLerp(prop.StartingValue, prop.DesiredValue, prop.CurTime / prop.TimeToTake);
                    prop.SetValue(prop.CurValue);
                    if (prop.IsFinished)
                    {
                        prop.Finish();
                        _propertiesToUpdate.Remove(prop);
                    }
                }
            }
        }

        public IPromise CountTo(Action<int> setValue, int startingValue, int desiredValue, float timeToTake)
        {
            var promise = new Promise();
            // Flags the snapshot for rebuild so the next Tick picks up the new entry.
            _updatePropertiesToIterate = true;
            _propertiesToUpdate.Add(new PropertyToUpdateInt(setValue, startingValue, desiredValue, timeToTake, promise));
            return promise;
        }

        public IPromise CountTo(Action<decimal> setValue, decimal startingValue, decimal desiredValue, float timeToTake)
        {
            var promise = new Promise();
            _updatePropertiesToIterate = true;
            _propertiesToUpdate.Add(new PropertyToUpdateDecimal(setValue, startingValue, desiredValue, timeToTake, promise));
            return promise;
        }

        /// <summary>
        /// Clamps t to the range 0 to 1 before converting it to decimal: going from 100 to 0, t of
        /// 0.25 gives 75 and t of 1.5 gives 0.
        /// </summary>
        private decimal DecimalLerp(decimal a, decimal b, float t)
        {
            var t2 = t > 1.0f ? 1.0f : t < 0f ? 0f : t;
            return a + (b - a) * (decimal)t2;
        }
    }
}
