/*
 * Setup takes the outpost, as a MapEntity, to prepare its upgrade.
 */
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Modules.Main
{
    public interface IOutpostUpgradeProvider
    {
        void Setup(MapEntity Outpost);
    }
}
