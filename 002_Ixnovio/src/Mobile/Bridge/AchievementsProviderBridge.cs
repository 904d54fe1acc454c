/*
 * Keeps an in-memory table of the player's achievements, keyed by type, and serves reads, collects
 * and updates through RSG promises. Setup() fetches the player from the API and hands its
 * achievements to Setup(PlayerAchievements), which fills the table and sets _isSetup; a logout
 * clears that flag again. While _isSetup is false, each read or update polls with a PromiseTimer
 * until the flag turns true and then reruns itself, so callers may ask before the data has
 * arrived. An achievement that is collectable but whose banner was not yet shown raises
 * OnAchievementUnlocked, and an internal handler on that event logs tier-specific tracking events.
 */
using RSG;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixnovio.Api;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Extensions;
using Ixnovio.Mobile.Signals;

namespace Ixnovio.Mobile.Bridge
{
	public class AchievementsProviderBridge : IAchievementsProvider
	{
		public event AchievmentChangedEventHandler OnAchievementUnlocked;
		public event AchievmentChangedEventHandler OnAchievementUpdated;

		/// <summary>
		/// Lookup of achievements by type, read only once _isSetup is true.
		/// Setup(PlayerAchievements) replaces it with the dictionary from the server response
		/// instead of copying entries, so UpdateAchievement writes into that same object.
		/// </summary>
		Dictionary<AchievementTypeEnum, Achievement> _allAchievements = new Dictionary<AchievementTypeEnum, Achievement>();
		private IApiClient _apiClient;
		private LogoutSignal _logoutSignal;
		/// <summary>
		/// False until a Setup call completes, and false again after logout or while Setup()
		/// reloads; every public read and update gates on it.
		/// </summary>
		private bool _isSetup;

		[Zenject.Inject]
		public AchievementsProviderBridge(IApiClient apiClient,LogoutSignal logoutSignal) 
		{
			_apiClient = apiClient;
			_logoutSignal = logoutSignal;
			// Logout only drops the ready flag; the cached table stays until the next Setup clears
			// or replaces it.
			_logoutSignal += OnLogoutSignal;
			// Subscribed here, before any outside listener can attach, so the tracking handler
			// runs first whenever the unlock event fires.
			OnAchievementUnlocked += OnAchievementUnlockedReceived;
		}

        public IPromise<Achievement> GetAchievement(AchievementTypeEnum achievementType) {
            var getAchievementPromise = new Promise<Achievement>();
            // Ready: answer from the cache straight away; a type missing from the table rejects
            // rather than resolving null.
            if (_isSetup) {
                getAchievementPromise.ReportProgress(1);
                if (_allAchievements.TryGetValue(achievementType, out var result)) {
                    getAchievementPromise.Resolve(result);
                } else {
                    getAchievementPromise.Reject(new System.Exception("Achievement Doesn't Exsist!"));
                }
            }
            else {
                // Not ready: poll each tick until _isSetup turns true, stop the timer, then call
                // this method again, which now takes the ready branch; its outcome is copied into
                // the promise already handed back.
                var timerWaiter = new PromiseTimer().Run();
                timerWaiter.WaitUntil((timeData) => _isSetup)
                    .Then(() => { timerWaiter.Stop(); })
                    .Then(() => GetAchievement(achievementType))
                    .Finally(() => { getAchievementPromise.ReportProgress(1); })
                    .Done((Achievement achievement) => {
                        getAchievementPromise.Resolve(achievement);
                    }, (System.Exception ex) => {
                        getAchievementPromise.Reject(ex);
                    });
            }
            return getAchievementPromise;
        }

		public IPromise<IDictionary<AchievementTypeEnum, Achievement>> GetAllAchievments()
		{
            var getAllAchievmentsPromise = new Promise<IDictionary<AchievementTypeEnum, Achievement>>();
            if (_isSetup)
            {
                getAllAchievmentsPromise.ReportProgress(1);
                // Resolves with the live dictionary itself, so callers see later UpdateAchievement
                // changes through it.
                getAllAchievmentsPromise.Resolve(_allAchievements);
            }
            else
            {
                // Same wait-then-retry path as GetAchievement.
                var timerWaiter = new PromiseTimer().Run();
                timerWaiter.WaitUntil((timeData) => _isSetup)
                    .Then(() => { timerWaiter.Stop(); })
                    .Then(() => GetAllAchievments())
                    .Finally(() => { getAllAchievmentsPromise.ReportProgress(1); })
                    .Done((IDictionary<AchievementTypeEnum, Achievement> allAchievments) => {
                        getAllAchievmentsPromise.Resolve(allAchievments);
                    }, (System.Exception ex) => {
                        getAllAchievmentsPromise.Reject(ex);
                    });
            }
            return getAllAchievmentsPromise;
        }

		public IPromise<Achievement> CollectAchievement(AchievementTypeEnum achievementType)
        {
            var collectAchievementPromise = new Promise<Achievement>();
            // Progress of the server post is forwarded as it arrives; once the post succeeds, the
            // result is read from the local cache through GetAchievement, which waits if the
            // provider is not ready. This method does not write the server's reply into the cache,
            // so the returned value is whatever the table holds at that moment. A failed post
            // skips the read and rejects with the post's exception.
            _apiClient.Player.Achievement.Post(achievementType)
                .Progress((float newProgress) => { collectAchievementPromise.ReportProgress(newProgress); })
                .Then(() => GetAchievement(achievementType))
                .Finally(() => { collectAchievementPromise.ReportProgress(1); })
                .Done((Achievement achievement) => {
                    collectAchievementPromise.Resolve(achievement);
                }, (System.Exception ex) => {
                    collectAchievementPromise.Reject(ex);
                });
            return collectAchievementPromise;
        }

		public IPromise UpdateAchievement(AchievementTypeEnum achievementType, Achievement newAchievement)
		{
			Promise updatedAchievementPromise = new Promise();
            if (_isSetup)
            {
                updatedAchievementPromise.ReportProgress(1);
                // Only types already in the table can be updated; an unknown type rejects and
                // raises no event.
                if (_allAchievements.ContainsKey(achievementType))
                {
                    var oldAchievement = _allAchievements[achievementType];
                    // The new object replaces the old one outright; no fields are merged.
                    _allAchievements[achievementType] = newAchievement;
                    // Example: CanCollect true and BannerShown false raises only the unlock event
                    // and sets BannerShown, so sending the same object again later raises the
                    // update event instead. Every other combination raises the update event.
                    if (newAchievement.CanCollect && !newAchievement.BannerShown)
                    {
                        newAchievement.BannerShown = true;
                        // Listener exceptions are logged and swallowed, so the table change still
                        // resolves the promise.
                        try
                        {
                            OnAchievementUnlocked?.Invoke(achievementType, newAchievement);
                        }
                        catch (System.Exception ex)
                        {
                            Common.Log.Exception($"{ex.Message} \n Stack trace: {ex.StackTrace}",
                                $"AchievmentsProviderBridge.OnAchievementUnlocked Failed! (UpdateAchievement)");
                        }
                    }
                    else
                    {
                        try {
                            OnAchievementUpdated?.Invoke(achievementType, newAchievement);
                        }
                        catch (System.Exception ex)
                        {
                            Common.Log.Exception($"{ex.Message} \n Stack trace: {ex.StackTrace}",
                                $"AchievmentsProviderBridge.OnAchievementUpdated Failed! (UpdateAchievement)");
                        }
                    }
                    updatedAchievementPromise.Resolve();
                }
                else
                {
                    updatedAchievementPromise.Reject(new System.Exception("No achievement to update!"));
                }
            }
            else
            {
                // Waits for setup, then reruns this method with the same arguments.
                var timerWaiter = new PromiseTimer().Run();
                timerWaiter.WaitUntil((timeData) => _isSetup)
                    .Then(() => { timerWaiter.Stop(); })
                    .Then(() => UpdateAchievement(achievementType,newAchievement))
                    .Finally(() => { updatedAchievementPromise.ReportProgress(1); })
                    .Done(() => {
                        updatedAchievementPromise.Resolve();
                    }, (System.Exception ex) => {
                        updatedAchievementPromise.Reject(ex);
                    });
            }
            return updatedAchievementPromise;
		}

		/// <summary>
		/// The table is cleared first, so a response without CurrentAchievements leaves it empty
		/// yet still marks the provider ready, after which GetAchievement rejects for every type.
		/// </summary>
		public void Setup(PlayerAchievements playerAchievements)
		{
			_allAchievements.Clear();
			if (playerAchievements.CurrentAchievements != null)
			{
				foreach (var achievementPair in playerAchievements.CurrentAchievements)
				{
					// Unlock events fire here, before the new table is assigned and before
					// _isSetup is set to true.
					if (achievementPair.Value.CanCollect && !achievementPair.Value.BannerShown)
					{
						achievementPair.Value.BannerShown = true;
                        try
                        {
                            OnAchievementUnlocked?.Invoke(achievementPair.Key, achievementPair.Value);
                        }
                        catch (System.Exception ex)
                        {
                            Common.Log.Exception($"{ex.Message} \n Stack trace: {ex.StackTrace}",
                                $"AchievmentsProviderBridge.OnAchievementUnlocked Failed! (Setup)");
                        }
					}
				}
				// Keeps the response's own dictionary, including the BannerShown flags just set.
				_allAchievements = playerAchievements.CurrentAchievements;
			}
			_isSetup = true;
		}
        public IPromise Setup() {
            // Dropping the flag first makes calls made during the reload wait for fresh data
            // instead of reading the old table. If the request fails, the flag stays false and
            // those calls keep waiting until a later Setup succeeds.
            _isSetup = false;
            Promise setupPromise = new Promise();
            _apiClient.Player.Get()
                .Progress((float playerGetProgress) => setupPromise.ReportProgress(playerGetProgress))
                .Finally(() => { setupPromise.ReportProgress(1); })
                .Done((PlayerRetrieve playerRetreive) => {
                    var playerAchievements = playerRetreive.PlayerAchievements;
                    Setup(playerAchievements);
                    setupPromise.Resolve();
                }, (System.Exception ex) => {
                    setupPromise.Reject(ex);
                });
            return setupPromise;
        }
        private void OnLogoutSignal() {
            _isSetup = false;
        }

		/// <summary>
		/// Reached only through OnAchievementUnlocked. Sends one tracking event, named by a fixed
		/// token, for selected achievement types at selected tiers; any other type or tier sends
		/// nothing. Example: CPPPowerCollector logs at tier 1 or 2, FirstTenTowers and
		/// TheDragonsBlade only at tier 2, and GatheringGodzilla at tier 3 logs nothing.
		/// </summary>
		private void OnAchievementUnlockedReceived(AchievementTypeEnum achievementType,Achievement achievement)
		{
            // A failure while logging is caught here, so it ends only this handler and the
            // remaining listeners on the event still run.
            try
            {
                switch (achievementType)
                {
                    case AchievementTypeEnum.CPPPowerCollector:
                        switch (achievement.CurrentTier)
                        {
                            case 1:
                                Common.Log.Event("yj5gjy", "Adjust");
                                break;
                            case 2:
                                Common.Log.Event("4bvzc8", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.GatheringGodzilla:
                        switch (achievement.CurrentTier)
                        {
                            case 1:
                                Common.Log.Event("yfjyy0", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.CPCollector:
                        switch (achievement.CurrentTier)
                        {
                            case 1:
                                Common.Log.Event("1khlmv", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.SoldierRecruit:
                        switch (achievement.CurrentTier)
                        {
                            case 1:
                                Common.Log.Event("gj4uxl", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.SpellBinder:
                        switch (achievement.CurrentTier)
                        {
                            case 1:
                                Common.Log.Event("ad7zp0", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.PowerCollector:
                        switch (achievement.CurrentTier)
                        {
                            case 1:
                                Common.Log.Event("17rvlp", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.TowerSlayer:
                        switch (achievement.CurrentTier)
                        {
                            case 1:
                                Common.Log.Event("2wzhnd", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.Slayer:
                        switch (achievement.CurrentTier)
                        {
                            case 1:
                                Common.Log.Event("tl1v07", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.FirstTenTowers:
                        switch (achievement.CurrentTier)
                        {
                            case 2:
                                Common.Log.Event("odw111", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.FirstTower:
                        switch (achievement.CurrentTier)
                        {
                            case 1:
                                Common.Log.Event("a54hxk", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    case AchievementTypeEnum.TheDragonsBlade:
                        switch (achievement.CurrentTier)
                        {
                            case 2:
                                Common.Log.Event("1x1c7q", "Adjust");
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                Common.Log.Exception(ex.Message, "AchievementsProviderBridge.OnAchievementUnlockedReceived() - Failed to log achievement event!");
            }
        }
    }
}
