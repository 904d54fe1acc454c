/*
 * Declares a settable sequence of AlertIconProto entries for any response type that implements
 * this interface.
 */
namespace Ixnovio.Communication.Protobuf
{
    #region

    using global::System.Collections.Generic;
    using global::ProtoBuf;

    #endregion

    [ProtoContract]
    public interface IAlertIconResponse
    {
        IEnumerable<AlertIconProto> AlertIcons { get; set; }
    }
}
