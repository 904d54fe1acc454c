using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Bridge;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Bubble over one of the player's map buildings showing what it has stored; tapping it
    /// collects that into the inventory. It shows on the plain map only, while the building is
    /// on screen and holds something.
    /// </summary>
    [Binding]
    public class ResourceCollectionBubbleViewModel : MonoBehaviour, INotifyPropertyChanged
    {
        private MapBuilding _mapBuilding;
        private MapCamera _mapCamera;
        private MappingStateSignal _mappingStateSignal;
        private IPlayerBuildingsProvider _playerBuildingsProvider;

        private bool _isShowing;
        private bool _isCollecting;

        public event PropertyChangedEventHandler PropertyChanged;

        [Inject]
        public void Inject(MapBuilding mapBuilding, MapCamera mapCamera, MappingStateSignal mappingStateSignal, IPlayerBuildingsProvider playerBuildingsProvider)
        {
            _mapBuilding = mapBuilding;
            _mapCamera = mapCamera;
            _mappingStateSignal = mappingStateSignal;
            _playerBuildingsProvider = playerBuildingsProvider;
            // Collecting from all outposts at once refreshes the stored amounts through this.
            _playerBuildingsProvider.OnAllPlayerBuildingsChange += OnPlayerBuildingsChanged;
        }

        [Binding]
        public bool IsShowing
        {
            get { return _isShowing; }
            set
            {
                if (_isShowing == value)
                {
                    return;
                }
                _isShowing = value;
                OnPropertyChanged("IsShowing");
            }
        }

        [Binding]
        public ItemTypeEnum ResourceType => StoredResource.ResourceType;

        [Binding]
        public int ResourceAmount => StoredResource.ResourceValue;

        private Resource StoredResource => _mapBuilding.Entity.BuildingResource ?? new Resource();

        private void Update()
        {
            IsShowing = !_isCollecting
                        && ResourceAmount > 0
                        && _mappingStateSignal.CurrentState == MappingState.Default
                        && _mapCamera.IsOnScreen(transform.position);
            if (IsShowing)
            {
                // Faces the camera, as the loading bars do.
                transform.rotation = Quaternion.Euler(0f, _mapCamera.transform.rotation.eulerAngles.y, 0f);
            }
        }

        [Binding]
        public void OnBubblePressed()
        {
            if (_isCollecting || ResourceAmount <= 0)
            {
                return;
            }

            _isCollecting = true;
            var entity = _mapBuilding.Entity;
            _playerBuildingsProvider.CollectOutpost((int)entity.Location.x, (int)entity.Location.y, (int)entity.ParcelId, entity.EntityId)
                .Done(collection =>
                {
                    _isCollecting = false;
                    var updated = collection.UpdatedBuildings?.FirstOrDefault(building => building.EntityId == entity.EntityId);
                    SetStoredResource(updated != null
                        ? updated.BuildingResource
                        : new Resource { ResourceType = entity.BuildingResource.ResourceType, ResourceMaxCapacity = entity.BuildingResource.ResourceMaxCapacity });
                }, ex =>
                {
                    _isCollecting = false;
                    Log.Exception(ex.Message, "ResourceCollectionBubbleViewModel.OnBubblePressed");
                });
        }

        private void OnPlayerBuildingsChanged(IEnumerable<MapEntity> playerBuildings)
        {
            // A destroyed bubble stops listening.
            if (this == null)
            {
                _playerBuildingsProvider.OnAllPlayerBuildingsChange -= OnPlayerBuildingsChanged;
                return;
            }

            var updated = playerBuildings.FirstOrDefault(building => building.EntityId == _mapBuilding.Entity.EntityId);
            if (updated != null)
            {
                SetStoredResource(updated.BuildingResource);
            }
        }

        private void SetStoredResource(Resource resource)
        {
            _mapBuilding.Entity.BuildingResource = resource;
            OnPropertyChanged("ResourceType");
            OnPropertyChanged("ResourceAmount");
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public class Factory : Factory<MapBuilding, ResourceCollectionBubbleViewModel>
        {
        }
    }
}
