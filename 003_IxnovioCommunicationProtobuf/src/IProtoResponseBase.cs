/*
 * Declares the status fields common to responses. ErrorType is a plain uint, so storing or reading
 * an ErrorTypeEnum code takes an explicit cast.
 */
namespace Ixnovio.Communication.Protobuf
{
    #region

    using global::ProtoBuf;

    #endregion

    [ProtoContract]
    public interface IProtoResponseBase
    {
        bool Success { get; set; }

        string ErrorDetails { get; set; }

        uint ErrorType { get; set; }

        double RequestUnitCharge { get; set; }

        string CorrelationId { get; set; }

        bool PendingPushNotifications { get; set; }
    }
}
