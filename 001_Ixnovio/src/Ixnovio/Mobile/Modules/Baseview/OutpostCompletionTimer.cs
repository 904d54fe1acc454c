using System.Collections.Generic;
using ModestTree;
using Ixnovio.Mobile.Time;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
	/// <summary>
	/// Once per second of accumulated delta time, refreshes outposts under construction and drops
	/// those whose completion time has passed.
	/// </summary>
	public class OutpostCompletionTimer : ITickable
	{
		private ITime _time;
		public List<OutpostsEntryViewModel> OutpostEntries = new List<OutpostsEntryViewModel>();

		/// <summary>
		/// Starts at 1 so the first tick with entries updates immediately.
		/// </summary>
		private float _updateTimer = 1.0f;

		[Inject]
		public OutpostCompletionTimer(ITime time)
		{
			_time = time;
		}
		
		public void Tick()
		{
			if (!OutpostEntries.IsEmpty())
			{
				if (_updateTimer >= 1.0f)
				{
					for (int i = 0; i < OutpostEntries.Count; i++)
					{
						//The Unity HUD needs to know that the outpost's time remaining is changed
						OutpostEntries[i].CompletionTime = OutpostEntries[i].CompletionTime;
						if (OutpostEntries[i].CompletionTime < IxnovioTime.UtcNow)
						{
							OutpostEntries[i].IsUnderConstruction = false;
							OutpostEntries.RemoveAt(i); //don't need to keep track in memory of any completed outposts
							// Step back so the element shifted into slot i is not skipped.
							i--;
						}
					}
					_updateTimer = 0;
				}
				_updateTimer += _time.DeltaTime;
			}
		}
		
		public void AddToOutpostEntryList(OutpostsEntryViewModel outpostsEntryViewModel)
		{
			OutpostEntries.Add(outpostsEntryViewModel);
		}
	}
}
