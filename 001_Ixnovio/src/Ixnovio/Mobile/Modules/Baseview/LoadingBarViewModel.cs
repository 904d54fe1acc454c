using System;
using System.ComponentModel;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Time;
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// A world-space progress bar over something being built, from StartTime to FinishTime: the
    /// share done and the time left. BuildingLoadingBarViewModel (base view) and Mapping's
    /// OutpostLoadingBarViewModel (map) derive from it.
    /// </summary>
    [Binding]
    public abstract class LoadingBarViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        private bool _isShowing = true;
        private string _timeLeftText = string.Empty;
        private float _lastPercentageComplete;

        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime StartTime { get; set; }

        public DateTime FinishTime { get; set; }

        [Binding]
        public bool IsShowing
        {
            get
            {
                return _isShowing;
            }
            set
            {
                _isShowing = value;
                OnPropertyChanged("IsShowing");
            }
        }

        [Binding]
        public float PercentageComplete
        {
            get
            {
                DateTime startTime = StartTime;
                DateTime finishTime = FinishTime;
                if (startTime.Equals(DateTime.MinValue) || finishTime.Equals(DateTime.MaxValue))
                {
                    // MinValue start or MaxValue finish means the timing is unknown, so keep
                    // showing the last computed value.
                    return _lastPercentageComplete;
                }
                var totalSeconds = (finishTime - startTime).TotalSeconds;
                // A fraction, not 0-100: start 10:00, finish 10:10, now 10:05 gives 300 / 600 =
                // 0.5.
                var percent = (float)((IxnovioTime.UtcNow - startTime).TotalSeconds / totalSeconds);

                _lastPercentageComplete = percent;

                return percent;
            }
        }

        [Binding]
        public string TimeLeftText
        {
            get
            {
                // Text set explicitly wins; otherwise count down to FinishTime, or show
                // "Constructing" while the finish is unknown.
                if (string.IsNullOrEmpty(_timeLeftText))
                {
                    var finishTime = FinishTime;
                    return finishTime.Equals(DateTime.MaxValue) ? "Constructing" : finishTime.ToCountdownText();
                }
                return _timeLeftText;
            }
            set
            {
                _timeLeftText = value;
                OnPropertyChanged("TimeLeftText");
            }
        }

        public void UpdatePercentageComplete()
        {
            OnPropertyChanged("PercentageComplete");
        }

        /// <summary>
        /// Keeps x and z from LookAt but sets the yaw to the camera's yaw plus 180 minus the
        /// parent's yaw, so the bar faces the camera in the parent's local space.
        /// </summary>
        protected void FaceCamera(Transform cameraTransform)
        {
            transform.LookAt(cameraTransform);
            transform.localRotation = Quaternion.Euler(new Vector3(
                transform.localRotation.eulerAngles.x,
                cameraTransform.rotation.eulerAngles.y + 180 - transform.parent.rotation.eulerAngles.y,
                transform.localRotation.eulerAngles.z));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
