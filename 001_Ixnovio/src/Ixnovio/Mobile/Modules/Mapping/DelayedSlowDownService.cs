/*
 * Sets ShouldSlowDown from location updates. Each update inserts the reported meters per second
 * into a six-slot buffer, whose median is then checked. A median of 10 m/s or more is re-checked
 * after 2 seconds before the flag is set. A median below that clears the flag at once.
 */
using RSG;
using Ixnovio.Extensions;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    public class DelayedSlowDownService : ISlowDownService
    {
        private readonly ILocationService _locationService;
        /// <summary>
        /// The buffer starts as six zeros. Since the median is the third-smallest value, at least
        /// four of six readings must reach 10 m/s before the threshold is met.
        /// </summary>
        private SpeedAverage _speedAverage = new SpeedAverage(6);

        [Inject]
        public DelayedSlowDownService(ILocationService locationService)
        {
            _locationService = locationService;
            _locationService.onLocationChanged += LocationService_onLocationChanged;
        }
        
        public bool ShouldSlowDown { get; private set; }

        private void LocationService_onLocationChanged(Vector2 currentCoords)
        {
            _speedAverage.Insert(_locationService.MetersPerSecond);
            // Every fast update starts its own 2-second timer. Each timer sets the flag from the
            // median current at that moment, not the value that started it.
            if (_speedAverage.AverageSpeed >= 10d)
            {
                RSG.IPromiseTimer timer = new RSG.PromiseTimer().Run();
                timer.WaitFor(2f).Then(() => timer.Stop()).Done(() => 
                {
                    ShouldSlowDown = _speedAverage.AverageSpeed >= 10d;
                });
            }
            else
            {
                ShouldSlowDown = false;
            }
        }

        private class SpeedAverage
        {
            private short _curIndex;
            private double[] _speeds;

            public SpeedAverage(short averageAmount)
            {
                _speeds = new double[averageAmount];
                _curIndex = 0;
            }

            public double AverageSpeed { get; private set; }

            public void Insert(double metersPerSecond)
            {
                // Overwrites the oldest slot in ring order.
                _speeds[_curIndex] = metersPerSecond;
                IncrementCurIndex();
                CalculateAverageSpeed();
            }

            private void CalculateAverageSpeed()
            {
                double[] sortedArray = (double[])_speeds.Clone();
                System.Array.Sort(sortedArray);
                
                // Takes the lower median; for example, readings 0, 0, 11, 12, 14, 15 give index (6
                // - 1) / 2 = 2, so 11.
                double median = sortedArray[(_speeds.Length - 1) / 2];
                AverageSpeed = median;
            }

            private void IncrementCurIndex()
            {
                _curIndex++;
                if (_curIndex >= _speeds.Length)
                {
                    _curIndex = 0;
                }
            }
        }
    }
}
