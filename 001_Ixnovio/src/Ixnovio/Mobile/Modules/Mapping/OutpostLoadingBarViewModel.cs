/*
 * Drives a world-space progress bar over an outpost under construction. Each frame it hides during
 * land claiming, during build confirmation, and when off screen; otherwise it shows and turns to
 * face the map camera. About every 0.95 seconds of game time it asks bindings to refresh the
 * percentage and time-left text. Once FinishTime has passed, it creates the map building on the
 * outpost, plays the completion effect and destroys itself. Inject must run before Update, because
 * Update reads the camera, state machine and time source that Inject stores.
 */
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
  public class OutpostLoadingBarViewModel : Baseview.LoadingBarViewModel
  {
    private MapCamera _mapCamera;

    private Outpost _outpost;

    private MappingStateMachine _mappingStateMachine;

    private Ixnovio.Mobile.Time.ITime _time;

    /// <summary>
    /// Starts above the 0.95 threshold so the first active frame refreshes at once; after a reset,
    /// a DeltaTime of 0.016 reaches 0.96 after 60 frames.
    /// </summary>
    private float _checkTime = 1.0f;

    void Awake()
    {
      
    }

    private void Start()
    {
      RotateTowardCamera();
    }

    void Update()
    {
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
      FaceCamera(_mapCamera.transform);
    }

    public class Factory : Zenject.Factory<Outpost, DateTime, DateTime, OutpostLoadingBarViewModel> { }
  }
}
