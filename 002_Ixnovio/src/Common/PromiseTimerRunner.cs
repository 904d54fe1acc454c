using Ixnovio.Mobile.Time;
using System.Collections.Generic;
using System.Linq;
using RSG;
using UnityEngine;
using Zenject;

namespace Ixnovio.Common
{
	public class PromiseTimerRunner : ITickable
	{
		private ITime _time;

		private List<IPromiseTimer> _timersToRemove = new List<IPromiseTimer>();

		private List<IPromiseTimer> _timersToRun = new List<IPromiseTimer>();

		private static bool _inTick;

		private static List<IPromiseTimer> _timersNeededToAdd = new List<IPromiseTimer>();

		// PromiseTimerRunner is created per scene via zenject, so a new instance may be created for each loaded scene.
		// Ongoing timers are inside a List of the prior instance,
		// and so we set this instance here as the static instance and
		// you can access the timers to run from this staticly.
		private static PromiseTimerRunner Instance;

		private bool _hasCheckedNeededTimers;

		[Inject]
		public void Inject(PromiseTimerRunner runner, ITime time)
		{
			if (Instance != null)
			{
				// Timers from the previous scene's runner are carried over without duplicates, so
				// running timers survive a scene change.
				runner._timersToRun.AddRange(Instance._timersToRun.Where(pt => !runner._timersToRun.Contains(pt)));
			}

			Instance = runner;
			Instance._hasCheckedNeededTimers = false;
			_time = time;
		}

		public static void Run(IPromiseTimer promiseTimer)
		{
			if (Instance != null)
			{
				// Reset timer if it has been removed somehow
				if (!Instance._timersToRun.Contains(promiseTimer))
					Instance._timersToRun.Add(promiseTimer);
				else if (Instance._timersToRemove.Contains(promiseTimer))
					Instance._timersToRemove.Remove(promiseTimer);
			}
			else if (!_timersNeededToAdd.Contains(promiseTimer))
				_timersNeededToAdd.Add(promiseTimer);
		}

		public static void Stop(IPromiseTimer promiseTimer)
		{
			if (Instance == null)
			{
				_timersNeededToAdd.Remove(promiseTimer);
				return;
			}

			if (Instance._timersToRun.Contains(promiseTimer))
			{
				// Removal while Tick is iterating is deferred, which keeps the update loop's
				// indexes valid; the list is applied after updates finish.
				if (_inTick)
				{
					Instance._timersToRemove.Add(promiseTimer);
				}
				else
				{
					Instance._timersToRun.Remove(promiseTimer);
				}
			}
		}

		public static void Reset()
		{
			if (_timersNeededToAdd != null)
				_timersNeededToAdd.Clear();

			if (Instance != null && Instance._timersToRun != null)
				Instance._timersToRun.Clear();
		}

		public int TimerCount
		{
			get { return _timersToRun == null ? 0 : _timersToRun.Count; }
		}

		public void Tick()
		{
			_inTick = true;

			// Pending timers are moved in only on the first Tick after injection; this list is
			// then cleared, so a later runner does not add them again.
			if (!_hasCheckedNeededTimers)
			{
				_hasCheckedNeededTimers = true;

				for (int i = 0; i < _timersNeededToAdd.Count; i++)
				{
					_timersToRun.Add(_timersNeededToAdd[i]);
				}

				_timersNeededToAdd.Clear();
			}

			for (int i = 0; i < _timersToRun.Count; i++)
			{
				_timersToRun[i].Update(_time.DeltaTime);
			}

			_inTick = false;

			// Deferred removals go through Instance, which Inject sets to the runner passed in.
			foreach (var timer in _timersToRemove)
			{
				Instance._timersToRun.Remove(timer);
			}

			_timersToRemove.Clear();
		}
	}
}
