/*
 * Plain data for the API base route, upgrade flag and store links, deserialized from manifest JSON
 * by RequestInfoServiceBridge.
 */
namespace Ixnovio.Api.Poco
{
    public class ApiRoute
    {
        #region Properties

        public bool UpgradeRequired { get; set; }

        public string Route { get; set; }

        public bool AdjustProduction { get; set; }

        public string GooglePlayStoreUri { get; set; }

        public string AppleAppStoreUri { get; set; }

        #endregion
    }
}
