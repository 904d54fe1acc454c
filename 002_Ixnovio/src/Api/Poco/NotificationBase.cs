 /*
  * Base for notifications, with a type, an identifier and a player id that start as empty strings,
  * and an offline flag; subclasses may override NotificationType.
  */
 using Ixnovio.Communication.Protobuf;
 using Ixnovio.Communication.Protobuf.NotificationData;

 namespace Ixnovio.Api.Poco
 {
     public abstract class NotificationBase
     {
         public virtual NotificationTypeEnum NotificationType{
             get;
             set;
         }
         public string Identifier { get; set; } = "";
         public string PlayerId { get; set; } = "";
         public bool IsOfflineNotification { get; set; }
     }
 }
