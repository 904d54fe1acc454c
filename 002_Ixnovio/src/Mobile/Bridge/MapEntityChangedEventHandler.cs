/*
 * Callback that receives the changed map entity.
 */
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void MapEntityChangedEventHandler(MapEntity newMapEntity);
}
