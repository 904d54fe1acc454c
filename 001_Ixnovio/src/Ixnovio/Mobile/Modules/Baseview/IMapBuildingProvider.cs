using Ixnovio.Api.Poco;
using Ixnovio.Grid;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
	/// <summary>
	/// Interface to create and set buildings on the map
	/// </summary>
	public interface IMapBuildingProvider
	{
		/// <summary>
		/// Set's the player's selected map building
		/// </summary>
		/// <param name="baseInfo">Base info retrieved from the API.MapService.GetMapData WebRequest.</param>
		void SetSelected(BaseInfo baseInfo);

		/// <summary>
		/// Creates the building from a create map building view model.
		/// </summary>
		/// <param name="buildingTypeEntry"><see cref="BuildingTypeEntry"/>BuildingTypeEntry retrieved from the Game Type hydration.</param>
		void CreateBuilding(BuildingTypeEntry buildingTypeEntry);

		/// <summary>
		/// Brings up the Properties.UI.Map.BuildingTypeInfoWindow window.
		/// </summary>
		void BuildingTypeInfo(BuildingTypeEntry buildingTypeEntry);
	}
}
