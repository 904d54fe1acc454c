using System;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Mobile.Modules.Main;
using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Builds on the map: a building of the chosen type goes up on the parcel last selected (a
    /// tile and the cell id of a node of its grid), through the tile entity provider, and stands
    /// on that tile. The info of a building type shows in the outpost panel.
    /// </summary>
    public class MapBuildingProvider : IMapBuildingProvider
    {
        private readonly IMapper _mapper;
        private readonly ITileEntityProvider _tileEntityProvider;
        private readonly OutpostUpgradeViewModel _outpostUpgradeViewModel;
        private readonly IOutpostUpgradeProvider _outpostUpgradeProvider;
        private readonly MappingStateSignal _mappingStateSignal;

        private BaseInfo _selectedBaseInfo = new BaseInfo(0, 0, 0, false, string.Empty, string.Empty);

        [Inject]
        public MapBuildingProvider(IMapper mapper, ITileEntityProvider tileEntityProvider, OutpostUpgradeViewModel outpostUpgradeViewModel,
            IOutpostUpgradeProvider outpostUpgradeProvider, MappingStateSignal mappingStateSignal)
        {
            _mapper = mapper;
            _tileEntityProvider = tileEntityProvider;
            _outpostUpgradeViewModel = outpostUpgradeViewModel;
            _outpostUpgradeProvider = outpostUpgradeProvider;
            _mappingStateSignal = mappingStateSignal;
        }

        public event Action<MapBuilding> OnCreateBuildingSuccess;
        public event Action<BaseInfo> OnCreateBuildingFailed;

        public void SetSelected(BaseInfo baseInfo)
        {
            _selectedBaseInfo = baseInfo;
        }

        public IPromise<MapBuilding> CreateBuilding(BuildingTypeEntry buildingTypeEntry)
        {
            var selected = _selectedBaseInfo;
            IMapTile tile;
            if (buildingTypeEntry == null || !_mapper.TryGetTile(new Vector2(selected.TileX, selected.TileY), out tile) || tile.TileGrid == null)
            {
                OnCreateBuildingFailed?.Invoke(selected);
                return Promise<MapBuilding>.Rejected(new InvalidOperationException($"Cannot build on tile {selected.TileX},{selected.TileY}"));
            }

            var createPromise = new Promise<MapBuilding>();
            _tileEntityProvider.CreateBuilding(tile.TileGrid, (int)selected.TileX, (int)selected.TileY, (int)selected.ParcelID,
                    buildingTypeEntry.BuildingType, 0, tile.GameObject.transform)
                .Done(mapBuilding =>
                {
                    OnCreateBuildingSuccess?.Invoke(mapBuilding);
                    createPromise.Resolve(mapBuilding);
                }, ex =>
                {
                    Log.Exception(ex.Message, "MapBuildingProvider.CreateBuilding");
                    OnCreateBuildingFailed?.Invoke(selected);
                    createPromise.Reject(ex);
                });
            return createPromise;
        }

        /// <summary>
        /// The type's sample building fills the outpost panel, opened as info (nothing to upgrade).
        /// </summary>
        public void BuildingTypeInfo(BuildingTypeEntry buildingTypeEntry)
        {
            _outpostUpgradeViewModel.IsUpgrading = false;
            _outpostUpgradeViewModel.OnUpgradeCallback = null;
            _outpostUpgradeProvider.Setup(buildingTypeEntry.SampleBuilding);
            _mappingStateSignal.Fire(MappingState.OutpostInfo);
        }
    }
}
