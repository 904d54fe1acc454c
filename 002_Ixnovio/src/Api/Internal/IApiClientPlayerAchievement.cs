/*
 * Post sends one achievement type; its promise resolves without a result value.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Internal
{
    using RSG;

    public interface IApiClientPlayerAchievement
    {
        IPromise Post(AchievementTypeEnum achievementType);
    }
}
