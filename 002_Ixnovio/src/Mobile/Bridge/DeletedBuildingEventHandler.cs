/*
 * Callback that receives the tile x, tile y and parcel id of a deleted building.
 */
namespace Ixnovio.Mobile.Bridge {

    public delegate void DeletedBuildingEventHandler(int tileIdX, int tileIdY, int parcelId);
}
