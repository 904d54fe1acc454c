/*
 * Turns a battle notification proto into a client-side record of a raid on the player's base, with
 * fallbacks for absent values. The conversion operator is the only code here that fills these
 * properties. Missing identifiers become fresh GUID strings, and a missing raider name becomes
 * "Anonymous". Absent resource lists or damage maps become empty collections, so readers can
 * enumerate them without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Communication.Protobuf.Battle;
using NotificationData = Ixnovio.Communication.Protobuf.NotificationData;

namespace Ixnovio.Api.Poco
{
    public class BaseAttackedNotification: NotificationBase
    {
        public override NotificationData.NotificationTypeEnum NotificationType
        {
            get { return default(NotificationData.NotificationTypeEnum); }
            set { }
        }
        public string RaiderUsername { get; set; } = "";
        public DateTime AttackedAt { get; set; }
        public BattleOutcome BattleOutcome { get; set; }
        
        /// <summary>
        /// Both resource sequences come from a deferred Select, so each enumeration runs the
        /// Resource conversion over the proto's list again.
        /// </summary>
        public IEnumerable<Resource> ResourcesRaided { get; set; }
        public IEnumerable<Resource> UpdatedPlayerInventory { get; set; }
        public IDictionary<string, uint> DamagedBuildingIds { get; set; }        

        /// <summary>
        /// The Identifier and PlayerId fallbacks call Guid.NewGuid on every conversion. Converting
        /// the same proto twice without those fields therefore gives two notifications with
        /// different ids.
        /// </summary>
        public static explicit operator BaseAttackedNotification(NotificationData.NotificationDataProto dto)
        {
            var baseAttackedNotification = new BaseAttackedNotification
            {
                NotificationType = (NotificationData.NotificationTypeEnum)dto.NotificationType,
                Identifier = dto.Identifier ?? Guid.NewGuid().ToString(),
                PlayerId = dto.PlayerId ?? Guid.NewGuid().ToString(),
                RaiderUsername = dto.RaiderUserName ?? "Anonymous",
                AttackedAt = dto.RaidedAt,
                BattleOutcome = (BattleOutcome)dto.Outcome,
                ResourcesRaided = dto.ResourcesRaided.IsNull() ? new List<Resource>() : dto.ResourcesRaided.Select(rp => (Resource)rp),
                UpdatedPlayerInventory = dto.UpdatedPlayerInventory.IsNull() ? new List<Resource>() : dto.UpdatedPlayerInventory.Select(rp => (Resource)rp),
                DamagedBuildingIds = dto.DamagedBuildingIds.IsNull() ? new Dictionary<string, uint>() : dto.DamagedBuildingIds,
                IsOfflineNotification = false
            };

            return baseAttackedNotification;
        }
    }
}
