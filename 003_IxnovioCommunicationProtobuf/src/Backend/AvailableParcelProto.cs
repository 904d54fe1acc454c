/*
 * Holds two int lists of parcel numbers: available parcels at tag 1 and Poi parcels at tag 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Backend
{
    [ProtoContract]
    public class AvailableParcelProto
    {
        [ProtoMember(1)]
        public List<int> AvailableParcels { get; set; }

        [ProtoMember(2)]
        public List<int> PoiParcels { get; set; }
    }
}
