/*
 * Callback that receives troop stats nested by troop type and then by uint level.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {

    public delegate void TroopUnitCollectionEventHandler(Dictionary<TroopTypeEnum, Dictionary<uint, TroopUnit>> newTroopUnitCollection);
}
