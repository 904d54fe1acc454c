/*
 * Carries an ad callback's player id and ad instance id as protobuf fields 1 and 2.
 */
using System;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Ads
{
    [ProtoContract]
    public class AppLovinAdCallbackProto
    {
        [ProtoMember(1)]
        public String PlayerId{ get; set; }
        [ProtoMember(2)]
        public String AdInstanceId{ get; set; }
    }
}
