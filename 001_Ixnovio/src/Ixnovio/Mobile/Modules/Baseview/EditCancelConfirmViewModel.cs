/*
 * Drives the confirm and cancel buttons shown above a building that is being placed in base edit
 * mode. Injected services supply the editing session, camera, building types, inventory, great
 * hall level and tutorial state. SetParent lifts the buttons above the building's collider, and
 * Update keeps them turned toward the camera. The button handlers end the editing session and fire
 * base view state signals. Confirming a wall places it, and if another one is affordable and under
 * the limit, editing starts on a new wall at the same grid position.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Tutorial;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
	[Binding]
	public class EditCancelConfirmViewModel : MonoBehaviour, INotifyPropertyChanged
	{
	    private IPlayerInventory _playerInventory;
	    private IGreatHallProvider _greatHallProvider;
	    private ITutorialService _tutorialService;

		/// <summary>
		/// Stays false until the first Update, so IsShowing reads false for the first frame.
		/// </summary>
		private bool _canShow;
		private bool _isShowing;
		private bool _canClickConfirm = true;
		private IEditingBase _editingBase;
		private IBaseViewer _baseViewer;
		private BaseViewCamera _baseViewCamera;
		private BaseViewStateSignal _baseViewStateSignal;
		private IBuildingTypeProvider _buildingTypeProvider;
		private Transform _startParent;

		[Binding]
		public bool IsShowing
		{
			get { return _isShowing && _canShow && transform.parent != null && transform.parent != transform.root; }
			set 
			{
				_isShowing = value;
				OnPropertyChanged("IsShowing");
				// DisableCancelButton has no setter, so its bindings are refreshed together with
				// visibility.
				OnPropertyChanged("DisableCancelButton");
				if(!_isShowing) transform.SetParent(_startParent);
			}
		}

	    [Binding]
	    public bool DisableCancelButton
	    {
	        get
	        {
	            return _tutorialService.IsInTutorial;
	        }
	    }

	    [Binding]
	    public bool CanClickConfirm
		{
			get { return _canClickConfirm; }
			set 
			{
				_canClickConfirm = value;
				OnPropertyChanged("CanClickConfirm");
			}
		}

		[Inject]
		public void Inject(IEditingBase editingBase, IBuildingTypeProvider buildingTypeProvider, IGreatHallProvider greatHallProvider, IPlayerInventory playerInventory, BaseViewCamera baseViewCamera, BaseViewStateSignal baseViewStateSignal, IBaseViewer baseViewer, ITutorialService tutorialService)
		{
			_baseViewer = baseViewer;
			_editingBase = editingBase;
			_baseViewCamera = baseViewCamera;
			_baseViewStateSignal = baseViewStateSignal;
			_buildingTypeProvider = buildingTypeProvider;
		    _greatHallProvider = greatHallProvider;
            _playerInventory = playerInventory;
            _tutorialService = tutorialService;
		}

		[Binding]
		public void OnCancelButtonPressed()
		{
			// Passing false ends the session without placing the building.
			_editingBase.EndEditingNewBuilding(false);

            _baseViewStateSignal.Fire(BaseViewState.BuildMenu);
		}

		[Binding]
		public void OnConfirmButtonPressed()
		{
			IBaseBuildingController editingWall = _editingBase.GetEditingBuilding();

			// Walls take their own path, which can chain straight into editing another wall.
			if(editingWall.ParcelBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall) 
			{
				PlaceConsecutiveWall(editingWall);

				return;
			}

			// Confirm stays disabled while the placement promise is pending and is re-enabled on
			// success or failure, which blocks double submission.
			CanClickConfirm = false;
			
			_editingBase.EndEditingNewBuilding(true)
				.Done(()=>
				{
					CanClickConfirm = true;
				},
				ex=>
				{
					CanClickConfirm = true;
				});
			
			// The view switch fires at once without waiting for the placement result.
			_baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
		}

		public void SetParent(Transform newParent)
		{
			transform.SetParent(_startParent);
			transform.localScale = new Vector3(1,1,1);
			transform.SetParent(newParent);

			float height = 0;
			Collider buildingCollider = newParent.GetComponentInChildren<Collider>();
			// The buttons rise to the top y of the first collider under the new parent, or stay at
			// 0 when there is none.
			if(buildingCollider != null) height = buildingCollider.bounds.max.y;

			transform.localPosition = new Vector3(0f, height, 0);

			OnPropertyChanged("IsShowing");
		}

		void Update()
		{
			// On the first frame, reassigning the stored flag notifies the bindings now that
			// _canShow allows true.
			if(!_canShow)
			{
				_canShow = true;
				IsShowing = _isShowing;
			}

			RotateTowardCamera();
		}

		void Awake()
		{
			_startParent = transform.parent;
		}

		public void RotateTowardCamera()
		{
			// Pitch cancels the camera child's x angle. Yaw is 180 minus the parent's yaw and the
			// ground's yaw, so for a parent yaw of 90 and a ground yaw of 0 the local yaw is 90.
			transform.localRotation = Quaternion.Euler(new Vector3(-_baseViewCamera.transform.GetChild(0).localEulerAngles.x, 180 - transform.parent.localRotation.eulerAngles.y - _baseViewer.Ground.rotation.eulerAngles.y, transform.localRotation.eulerAngles.z));
		}

		private void PlaceConsecutiveWall(IBaseBuildingController editingWall)
		{
			var wallSampleBuilding = _buildingTypeProvider.BuildingTypes
				.FirstOrDefault(pbte => pbte.ParcelBuildingType == editingWall.ParcelBuilding.ParcelBuildingType).SampleBuilding;
			// The next wall is started at this same grid position.
			Vector2 lastGridPos = editingWall.ParcelBuilding.GridPos;

			CanClickConfirm = false;
			_editingBase.EndEditingNewBuilding(true)
				.Done(() =>
				{
					CanClickConfirm = true;
				},
				ex =>
				{
					CanClickConfirm = true;
				});
			try
			{
			    List<Resource> resources;
			    // Only cost key 1 is read; with no entry the flow logs and returns to the build
			    // menu.
			    if (wallSampleBuilding.BuildCost.TryGetValue(1, out resources))
			    {
			        // The affordability check and the great hall level lookup are nested, so the
			        // decision runs only after both resolve.
			        _playerInventory.CanAfford(resources.ToArray()).Done(canAfford =>
			        {
			            _greatHallProvider.GetGreatHallLevel().Done(greatHallLevel =>
			            {
			                var wallParcelBuildingTypeEntry = _buildingTypeProvider.BuildingTypes
			                    .Where(bt => bt.SampleBuilding.ParcelBuildingType == ParcelBuildingTypeEnum.Wall)
			                    .FirstOrDefault();
			                uint buildingCount;
			                // A level with no entry leaves buildingCount at 0. For a limit of 5
			                // with 5 walls built, 5 < 5 fails and the build menu opens.
			                wallParcelBuildingTypeEntry.MaxBuildingCount.TryGetValue(greatHallLevel, out buildingCount);
			                if (canAfford && wallParcelBuildingTypeEntry.CurrentBuildingCount < buildingCount)
			                {
			                    _editingBase.EditNewBuilding(
			                        _buildingTypeProvider.BuildingTypes.Where(
			                            bt => bt.ParcelBuildingType == ParcelBuildingTypeEnum.Wall)
			                            .FirstOrDefault(), (GridPosition) lastGridPos);
			                }
			                else
			                {
			                    _baseViewStateSignal.Fire(BaseViewState.BuildMenu);
			                }
			            }, ex =>
                        {
                            // A failed level lookup is only logged, and the view state is left as
                            // it is.
                            Log.Exception(ex.ToString());
			            });
			        }, ex =>
			        {
			            // If the affordability check fails, the view returns to the build menu.
			            _baseViewStateSignal.Fire(BaseViewState.BuildMenu);
			        });
			    }
			    else
			    {
			        Log.Exception("Couldn't get build cost on Wall");
			        _baseViewStateSignal.Fire(BaseViewState.BuildMenu);
			    }
			}
			catch (Exception ex)
			{
				// Any exception thrown while building this chain is logged, and the view falls
				// back to the build menu.
				Log.Exception(ex.Message, "EditCancelConfirmViewModel.PlaceConsecutiveWall()");
				_baseViewStateSignal.Fire(BaseViewState.BuildMenu);
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// The handler is copied to a local before the null check and the call.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if(handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
