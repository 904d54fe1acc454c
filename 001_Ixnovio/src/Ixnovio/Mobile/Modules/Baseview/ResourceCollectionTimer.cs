/*
 * Roughly once per second of accumulated frame time, asks every outpost row added through
 * AddToOutpostEntryList to update its resource amount.
 */
using System.Collections.Generic;
using Ixnovio.Mobile.Time;
using ModestTree;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public class ResourceCollectionTimer : ITickable
    {
        private readonly ITime _time;

        public List<OutpostsEntryViewModel> OutpostEntries = new List<OutpostsEntryViewModel>();

        /// <summary>
        /// Starts at 1, so the first tick with entries updates at once. Subtracting 1 instead of
        /// resetting keeps leftover time, and no time accumulates while the list is empty.
        /// </summary>
        private float _checkCanCollectTimer = 1f;

        [Inject]
        public ResourceCollectionTimer(ITime time)
        {
            _time = time;
        }

        #region ITickable implementation
        public void Tick()
        {
            if (OutpostEntries.IsEmpty())
                return;

            if(_checkCanCollectTimer >= 1)
            {
                for (int i = 0; i < OutpostEntries.Count; i++)
                {
                    OutpostEntries[i].UpdateResourceAmount();
                }

                _checkCanCollectTimer--;
            }
            _checkCanCollectTimer += _time.DeltaTime;
        }
        #endregion

        public void AddToOutpostEntryList(OutpostsEntryViewModel outpostsEntryViewModel)
        {
            OutpostEntries.Add(outpostsEntryViewModel);

        }
    }
}
