/*
 * Declares a settable list of UpdatedAchievementProto entries for any response type that
 * implements this interface.
 */
namespace Ixnovio.Communication.Protobuf
{
    #region

    using global::System.Collections.Generic;
    using global::ProtoBuf;

    #endregion

    [ProtoContract]
    public interface IAchievementResponse
    {
        List<UpdatedAchievementProto> UpdatedAchievements { get; set; }
    }
}
