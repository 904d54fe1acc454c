/*
 * Reply to starting a tax-boost ad watch: the status and error fields in tags 1 to 6, then the
 * player's tax state and the boost window, with the ad instance id at tag 15. Unlike the
 * collection replies it lists only IProtoResponseBase and sends no inventory, achievement or alert
 * updates.
 */
using System;
using ProtoBuf;

namespace Ixnovio.Communication.Protobuf.Ads
{
    [ProtoContract]
    public class InitiateTaxBoostAdWatchProtoResponse : IProtoResponseBase
    {
        [ProtoMember(1)]
        public Boolean Success{ get; set; }
        [ProtoMember(2)]
        public String ErrorDetails{ get; set; }
        [ProtoMember(3)]
        public uint ErrorType{ get; set; }
        [ProtoMember(4)]
        public Double RequestUnitCharge{ get; set; }
        [ProtoMember(5)]
        public String CorrelationId{ get; set; }
        [ProtoMember(6)]
        public Boolean PendingPushNotifications{ get; set; }

        [ProtoMember(7)]
        public DateTime TaxLastCollectedAt { get; set; }
        [ProtoMember(8)]
        public Int32 TaxReserve { get; set; }
        [ProtoMember(9)]
        public uint CitizenCount { get; set; }
        /// <summary>
        /// Start, end and duration of the boost are sent as separate fields, and nothing here keeps
        /// the end equal to the start plus the duration.
        /// </summary>
        [ProtoMember(10)]
        public DateTime TaxBoostStartAt { get; set; }
        [ProtoMember(11)]
        public DateTime TaxBoostEndAt { get; set; }
        [ProtoMember(12)]
        public uint TaxBoostMultiplier { get; set; }
        [ProtoMember(13)]
        public uint CitizenTaxProductionRate { get; set; }
        [ProtoMember(14)]
        public TimeSpan TaxBoostDuration { get; set; }
        [ProtoMember(15)]
        public String AdInstanceId { get; set; }
    }
}
