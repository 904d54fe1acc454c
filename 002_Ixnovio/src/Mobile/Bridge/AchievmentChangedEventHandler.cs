/*
 * Callback that receives an achievement type and its Achievement data.
 */
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {

    public delegate void AchievmentChangedEventHandler(AchievementTypeEnum achievementType, Achievement achievement);
}
