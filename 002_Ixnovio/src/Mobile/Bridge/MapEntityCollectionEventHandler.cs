/*
 * Callback that receives the new collection of map entities.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void MapEntityCollectionEventHandler(IEnumerable<MapEntity> newMapEntityCollection);
}
