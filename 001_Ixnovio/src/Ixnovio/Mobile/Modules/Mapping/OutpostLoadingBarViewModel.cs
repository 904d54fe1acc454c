using System;
using System.ComponentModel;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.Time;
using UnityEngine;
using UnityEngine.Serialization;
using UnityWeld.Binding;
using Zenject;
using Object = UnityEngine.Object;

namespace Ixnovio.Mobile.Modules.Mapping
{
  [Binding]
  public class OutpostLoadingBarViewModel : MonoBehaviour, INotifyPropertyChanged
  {
    private bool _isShowing = true;

    private string _timeLeftText = string.Empty;

    public DateTime FinishTime { get; set; }

    private MapCamera _mapCamera;

    public DateTime StartTime { get; set; }

    private Outpost _outpost;

    private MappingStateMachine _mappingStateMachine;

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

    private Ixnovio.Mobile.Time.ITime _time;

    private float _lastPercentageComplete;
    private float _checkTime = 1.0f;

    public void UpdatePercentageComplete()
    {
      OnPropertyChanged("PercentageComplete");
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
          // MinValue start or MaxValue finish means the timing is unknown, so keep showing the
          // last computed value.
          return _lastPercentageComplete;
        }
        var totalSeconds = (finishTime - startTime).TotalSeconds;
        // A fraction, not 0-100: start 10:00, finish 10:10, now 10:05 gives 300 / 600 = 0.5.
        var percent = 
          (float) ((IxnovioTime.UtcNow - startTime).TotalSeconds / totalSeconds);

        _lastPercentageComplete = percent;

        return percent;
      }
    }

    [Binding]
    public string TimeLeftText
    {
      get
      {
        // Text set explicitly wins; otherwise count down to FinishTime, or show "Constructing"
        // while the finish is unknown.
        if (string.IsNullOrEmpty(_timeLeftText))
        {
          var finishTime = FinishTime;
          string countdown = finishTime.Equals(DateTime.MaxValue) 
            ? "Constructing" : finishTime.ToCountdownText();
          return countdown;
        }
        return _timeLeftText;
      }
      set
      {
        _timeLeftText = value;
        OnPropertyChanged("TimeLeftText");
      }
    }

    void Awake()
    {
      
    }

    private void Start()
    {
      RotateTowardCamera();
    }

    void Update()
    {
      // Hidden while claiming land or confirming a build, and when off screen; it only turns
      // toward the camera while shown.
      if (_mappingStateMachine.StateMachine.State == MappingState.LandClaim ||
          _mappingStateMachine.StateMachine.State == MappingState.BuildConfirmation)
      {
        IsShowing = false;
      }
      else if (!_mapCamera.IsOnScreen(transform.position))
      {
        IsShowing = false;
      }
      else
      {
        IsShowing = true;
        RotateTowardCamera();
      }

      if (gameObject.activeInHierarchy)
      {
        if (_checkTime > .95f)
        {
          OnPropertyChanged("PercentageComplete");
          OnPropertyChanged("TimeLeftText");

          // Once the finish time has passed, this bar places the finished building, plays the
          // completion effect and destroys itself, so this runs at most once.
          if (FinishTime < IxnovioTime.UtcNow)
          {
            IsShowing = false;
            _outpost.CreateMapBuilding(0);
            _outpost.PlayUpgradeComplete();
            Destroy(gameObject);
          }

          _checkTime = 0;
        }
      _checkTime += _time.DeltaTime;
      }
    }

    /// <summary>
    /// The Factory's Outpost, DateTime, DateTime arguments fill outpost, startTime and endTime in
    /// that order.
    /// </summary>
    [Inject]
    public void Inject(Outpost outpost, DateTime startTime, DateTime endTime, 
      MapCamera mapCamera, 
      MappingStateMachine mappingStateMachine,
      Ixnovio.Mobile.Time.ITime time)
    {
      StartTime = startTime;
      FinishTime = endTime;
      _mapCamera = mapCamera;
      _time = time;
      _outpost = outpost;
      _mappingStateMachine = mappingStateMachine;
    }

    public void RotateTowardCamera()
    {
      transform.LookAt(_mapCamera.transform);
      // Keep x and z from LookAt, but set yaw to the camera's yaw plus 180 minus the parent's yaw,
      // so the bar faces the camera in the parent's local space.
      transform.localRotation = 
      Quaternion.Euler(new Vector3(
        transform.localRotation.eulerAngles.x,
        _mapCamera.transform.rotation.eulerAngles.y + 180 - transform.parent.rotation.eulerAngles.y,
        transform.localRotation.eulerAngles.z
      ));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public class Factory : Zenject.Factory<Outpost, DateTime, DateTime, OutpostLoadingBarViewModel> { }

    protected void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
