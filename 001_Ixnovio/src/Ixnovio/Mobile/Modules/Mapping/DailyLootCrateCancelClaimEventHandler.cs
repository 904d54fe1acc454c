/*
 * Parameterless void delegate for cancelling a daily loot crate claim.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    public delegate void DailyLootCrateCancelClaimEventHandler();
}
