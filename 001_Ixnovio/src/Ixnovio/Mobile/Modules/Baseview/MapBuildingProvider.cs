/*
 * Turns building-menu actions into signals: showing info fires the outpost-info signal and then
 * switches the base view to BuildingInfo, while creating fires the purchase signal, removes its
 * listeners and switches to Outposts.
 */
using Ixnovio.Api.Poco;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
	public class MapBuildingProvider : IMapBuildingProvider
	{
		[Inject]
		public MapBuildingProvider(
			OutpostPurchasedSignal outpostPurchasedSignal, 
			BaseViewStateSignal baseViewStateSignal,
			UpdateOutpostInfoSignal updateOutpostInfoSignal)
		{
			// Starts with a BaseInfo of zeros, false and empty strings; SetSelected replaces it.
			_selectedBaseInfo = new BaseInfo(0, 0, 0, false, string.Empty, string.Empty);
			_outpostPurchasedSignal = outpostPurchasedSignal;
			_baseViewStateSignal = baseViewStateSignal;
			_updateOutpostInfoSignal = updateOutpostInfoSignal;
		}

		OutpostPurchasedSignal _outpostPurchasedSignal;
		BaseViewStateSignal _baseViewStateSignal;
		UpdateOutpostInfoSignal _updateOutpostInfoSignal;
		BaseInfo _selectedBaseInfo;

		/// <summary>
		/// Opens panel with information about selected building type entry.
		/// </summary>
		/// <param name="buildingTypeEntry"></param>
		public void BuildingTypeInfo(BuildingTypeEntry buildingTypeEntry)
		{
			_updateOutpostInfoSignal.Fire(buildingTypeEntry);
			_baseViewStateSignal.Fire(BaseViewState.BuildingInfo);
		}

		/// <summary>
		/// Notify parent about Create event, clear listeners and close screen.
		/// </summary>
		/// <param name="buildingTypeEntry"></param>
		public void CreateBuilding(BuildingTypeEntry buildingTypeEntry)
		{
			_outpostPurchasedSignal.Fire(buildingTypeEntry);
			// UnlistenAll runs after Fire, so the current listeners receive this purchase, but
			// none receive later ones until they listen again.
			_outpostPurchasedSignal.UnlistenAll();
			_baseViewStateSignal.Fire(BaseViewState.Outposts);
		}

		public void SetSelected(BaseInfo baseInfo)
		{
			_selectedBaseInfo = baseInfo;
		}
	}
}
