/*
 * Exposes a ParcelBuilding to upgrade, an argument-free UpgradeBuilding, and Setup taking the
 * building.
 */
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IUpgradeProvider
    {
		ParcelBuilding BuildingToUpgrade { get; }

        void UpgradeBuilding();

        void Setup(ParcelBuilding upgradeBuilding);
    }
}
