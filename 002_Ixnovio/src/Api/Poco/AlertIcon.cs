/*
 * Describes an alert icon by its type and the times it becomes active. It is converted explicitly
 * from AlertIconProto, with a null time list replaced by an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Api.Poco
{
    public class AlertIcon
    {
        #region Properties

        public AlertTypeEnum AlertType { get; set; }

        public bool IsActive
        {
            get
            {
                // The icon is active once the game clock reaches the earliest listed time; with no
                // times it is never active.
                return ActiveAt.Count > 0 && IxnovioTime.UtcNow >= ActiveAt.Min();
            }
        }

        public List<DateTime> ActiveAt { get; set; } = new List<DateTime>();

        #endregion

        #region Conversions

        public static explicit operator AlertIcon(AlertIconProto dto)
        {
            return new AlertIcon
            {
                AlertType = (AlertTypeEnum)dto.AlertType,
                ActiveAt = dto.ActiveAt ?? new List<DateTime>()
            };
        }

        #endregion
    }
}
