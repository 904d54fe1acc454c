/*
 * Callback that receives the new list of buildable building type entries.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void MapBuildingListEventHandler(IEnumerable<BuildingTypeEntry> buildingTypeEntry);
}
