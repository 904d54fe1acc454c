using System;
using RSG;
using Ixnovio.Api.Poco;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Mapping
{
    /// <summary>
    /// Same name as Baseview.IMapBuildingProvider in another namespace; here CreateBuilding returns
    /// a promise.
    /// </summary>
    public interface IMapBuildingProvider
    {
        event Action<MapBuilding> OnCreateBuildingSuccess;

        /// <summary>
        /// Failure reports the BaseInfo rather than an exception, so error details are not passed.
        /// </summary>
        event Action<BaseInfo> OnCreateBuildingFailed;

        /// <summary>
        /// Set's the player's selected map building
        /// </summary>
        /// <param name="baseInfo">Base info retrieved from the API.MapService.GetMapData WebRequest.</param>
        void SetSelected(BaseInfo baseInfo);

	    IPromise<MapBuilding> CreateBuilding(BuildingTypeEntry buildingTypeEntry);

	
        /// <summary>
        /// Brings up the Properties.UI.Map.BuildingTypeInfoWindow window.
        /// </summary>
        void BuildingTypeInfo(BuildingTypeEntry buildingTypeEntry);
    }
}
