/*
 * Collects the pending base-attack and outpost-raid notifications from a pending push
 * notifications response through an implicit conversion that casts each proto entry to its
 * notification type.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class RetreiveNotifications
    {
        public List<BaseAttackedNotification> BaseNotifications { get; set; }
        public List<OutpostRaidedNotification> OutpostNotifications { get; set; }

        /// <summary>
        /// Both lists start empty so that an instance built directly exposes no null collections,
        /// in line with the conversion's fallbacks.
        /// </summary>
        public RetreiveNotifications()
        {
            this.BaseNotifications = new List<BaseAttackedNotification>();
            this.OutpostNotifications = new List<OutpostRaidedNotification>();
        }

        /// <summary>
        /// A null list in the response yields an empty list, and each entry goes through its own
        /// explicit conversion in response order.
        /// </summary>
        public static implicit operator RetreiveNotifications(RetrievePendingPushNotificationsProtoResponse dto)
        {
            return new RetreiveNotifications
            {
                BaseNotifications = dto.BaseNotifications != null ? dto.BaseNotifications.Select(ndp => (BaseAttackedNotification) ndp).ToList() : new List<BaseAttackedNotification>(),
                OutpostNotifications = dto.OutpostNotifications != null ? dto.OutpostNotifications.Select(ndp => (OutpostRaidedNotification)ndp).ToList() : new List<OutpostRaidedNotification>()
            };
        }
    }
}
