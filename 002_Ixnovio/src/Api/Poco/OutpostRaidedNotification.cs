 /*
  * A notification that an outpost was raided, giving the raider, the time, the resources taken,
  * the outpost and its reserve. An explicit operator builds it from a NotificationDataProto and
  * fills gaps with defaults.
  */
 using System;
 using System.Linq;
 using System.Collections.Generic;
 using Ixnovio.Communication.Protobuf.NotificationData;
 using Ixnovio.Communication.Protobuf;

 namespace Ixnovio.Api.Poco
 {
     public class OutpostRaidedNotification : NotificationBase
     {
         /// <summary>
         /// The getter always returns PlayerOutpostRaided and the setter drops its value, so the
         /// type stays fixed, including when the conversion below assigns it.
         /// </summary>
         public override NotificationTypeEnum NotificationType
         {
             get
             {
                 return NotificationTypeEnum.PlayerOutpostRaided;
             }
             set
             {
                 
             }
         }
         public string RaiderUsername { get; set; } = "";
         public DateTime                RaidedAt { get; set; }
         public IEnumerable<Resource>   ResourcesRaided { get; set; }
         public string                  OutpostCityName { get; set; } = "";
         public int                     ResourceReserve { get; set; }
         public string                  OutpostId { get; set; } = "";

         public static explicit operator OutpostRaidedNotification(NotificationDataProto dto)
         {
             // A missing identifier, player id or outpost id each gets a fresh random GUID, so two
             // conversions of one incomplete dto give different ids. A missing raider becomes
             // "Anonymous" and a missing city "Unknown City"; resources are cast lazily, and
             // IsOfflineNotification is false.
             return new OutpostRaidedNotification{
                 NotificationType   = (NotificationTypeEnum)dto.NotificationType,
                 Identifier         = dto.Identifier ?? Guid.NewGuid().ToString(),
                 PlayerId           = dto.PlayerId ?? Guid.NewGuid().ToString(),
                 RaiderUsername     = dto.RaiderUserName??"Anonymous",
                 RaidedAt           = dto.RaidedAt,
                 ResourcesRaided    = dto.ResourcesRaided == null ? new List<Resource>() : dto.ResourcesRaided.Select(rp => (Resource) rp),
                 OutpostCityName    = dto.OutpostCityName ?? "Unknown City",
                 ResourceReserve    = dto.ResourceReserve,
                 OutpostId          = dto.OutpostId ?? Guid.NewGuid().ToString(),
                 IsOfflineNotification = false
             };
         }
     }
 }
