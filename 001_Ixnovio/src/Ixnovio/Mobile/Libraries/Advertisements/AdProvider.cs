using System;
using Advertisements;
using RSG;

namespace Ixnovio.Mobile.Libraries.Advertisements
{
    /// <summary>
    /// Shows rewarded video ads through the ad network. The ad instance id from the server goes
    /// with the ad as its custom data, so the network's server callback can grant the reward.
    /// </summary>
    public class AdProvider : IAdProvider
    {
        private const string RewardedPlacement = "rewardedVideo";

        public IPromise<bool> HasAdReady()
        {
            return Promise<bool>.Resolved(AdNetwork.IsReady(RewardedPlacement));
        }

        /// <summary>
        /// Resolves only when the ad was watched to the end; a skipped or failed ad rejects.
        /// </summary>
        public IPromise ShowAd(string adInstanceId)
        {
            var promise = new Promise();

            if (!AdNetwork.IsReady(RewardedPlacement))
            {
                promise.Reject(new Exception("No ad is ready to show."));
                return promise;
            }

            AdNetwork.Show(RewardedPlacement, adInstanceId, result =>
            {
                if (result == ShowResult.Finished)
                {
                    promise.Resolve();
                }
                else
                {
                    promise.Reject(new Exception($"Ad {adInstanceId} was not watched to the end: {result}"));
                }
            });

            return promise;
        }
    }
}
