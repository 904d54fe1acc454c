/*
 * Serves player achievements by type through promises: all of them as a dictionary, or one at a
 * time to get, collect or replace. The unlocked and updated events share a handler carrying the
 * type and data. Setup either takes a PlayerAchievements object or returns a promise.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Mobile.Bridge {
    public interface IAchievementsProvider {
        event AchievmentChangedEventHandler OnAchievementUnlocked;
        event AchievmentChangedEventHandler OnAchievementUpdated;

        IPromise<IDictionary<AchievementTypeEnum, Achievement>> GetAllAchievments();
        IPromise<Achievement> GetAchievement(AchievementTypeEnum achievementType);
        IPromise<Achievement> CollectAchievement(AchievementTypeEnum achievementType);
        IPromise UpdateAchievement(AchievementTypeEnum achievementType, Achievement newAchievement);
        void Setup(PlayerAchievements playerAchievements);
        IPromise Setup();
    }
}
