using System;
using Ixnovio.Mobile.Time;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Construction bar over a building of the player's own base. DefaultBaseBuildingController
    /// creates it, parents it to the building and updates its times; the bar hides itself once the
    /// finish time has passed.
    /// </summary>
    [Binding]
    public class BuildingLoadingBarViewModel : LoadingBarViewModel
    {
        private BaseViewCamera _baseViewCamera;
        private ITime _time;
        private float _checkTime = 1.0f;

        /// <summary>
        /// The Factory's two DateTime arguments fill startTime and finishTime in that order.
        /// </summary>
        [Inject]
        public void Inject(DateTime startTime, DateTime finishTime, BaseViewCamera baseViewCamera, ITime time)
        {
            StartTime = startTime;
            FinishTime = finishTime;
            _baseViewCamera = baseViewCamera;
            _time = time;
        }

        private void Update()
        {
            bool isBuilding = FinishTime > IxnovioTime.UtcNow;
            if (IsShowing != isBuilding)
            {
                IsShowing = isBuilding;
            }

            if (IsShowing && transform.parent != null)
            {
                FaceCamera(_baseViewCamera.transform);
            }

            // The texts change with the clock, so they are refreshed about once a second.
            if (_checkTime > .95f)
            {
                UpdatePercentageComplete();
                OnPropertyChanged("TimeLeftText");
                _checkTime = 0;
            }
            _checkTime += _time.DeltaTime;
        }

        public class Factory : Factory<DateTime, DateTime, BuildingLoadingBarViewModel> { }
    }
}
