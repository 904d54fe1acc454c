/*
 * Keeps the player's achievements keyed by achievement type. They are built from a player retrieve
 * response by casting each proto key to the enum and each value through Achievement's conversion;
 * a missing map gives an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class PlayerAchievements
    {
        public Dictionary<AchievementTypeEnum, Achievement> CurrentAchievements { get; set; }
        public static explicit operator PlayerAchievements(PlayerRetrieveProtoResponse dto)
        {
            return new PlayerAchievements
            {
                CurrentAchievements = dto.PlayerAchievements != null ? dto.PlayerAchievements.ToDictionary(papkvp => (AchievementTypeEnum)papkvp.Key, papkvp => (Achievement)papkvp.Value) : new Dictionary<AchievementTypeEnum, Achievement>()
            };
        }
    }
}
