// Stand-in for RSG C-Sharp-Promise (namespace RSG): PromiseTimer, whose waits are tested each time Update(deltaTime) is called.
using System;
using System.Collections.Generic;

namespace RSG
{
    /// <summary>Time passed since a wait began, handed to its predicate.</summary>
    public struct TimeData
    {
        public float elapsedTime;

        /// <summary>Updates before this one since the wait began (0 on the first).</summary>
        public int elapsedUpdates;
    }

    public interface IPromiseTimer
    {
        IPromise WaitFor(float seconds);

        IPromise WaitUntil(Func<TimeData, bool> predicate);

        IPromise WaitWhile(Func<TimeData, bool> predicate);

        void Update(float deltaTime);
    }

    public class PromiseTimer : IPromiseTimer
    {
        private sealed class Wait
        {
            public Func<TimeData, bool> Predicate;
            public Promise Promise;
            public TimeData TimeData;
            public bool Started;
        }

        private readonly List<Wait> _waits = new List<Wait>();

        public IPromise WaitFor(float seconds) => WaitUntil(t => t.elapsedTime >= seconds);

        public IPromise WaitWhile(Func<TimeData, bool> predicate) => WaitUntil(t => !predicate(t));

        /// <summary>Resolves at the first Update in which the predicate holds; rejects if it throws.</summary>
        public IPromise WaitUntil(Func<TimeData, bool> predicate)
        {
            var wait = new Wait { Predicate = predicate, Promise = new Promise() };
            _waits.Add(wait);
            return wait.Promise;
        }

        public void Update(float deltaTime)
        {
            // Waits added by the handlers run from here start at the next Update.
            foreach (var wait in _waits.ToArray())
            {
                wait.TimeData.elapsedTime += deltaTime;
                if (wait.Started)
                {
                    wait.TimeData.elapsedUpdates++;
                }
                wait.Started = true;

                bool done;
                try
                {
                    done = wait.Predicate(wait.TimeData);
                }
                catch (Exception ex)
                {
                    _waits.Remove(wait);
                    wait.Promise.Reject(ex);
                    continue;
                }

                if (done)
                {
                    _waits.Remove(wait);
                    wait.Promise.Resolve();
                }
            }
        }
    }
}
