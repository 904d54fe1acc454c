/*
 * Handler receiving the raided outpost's id and its new reserve.
 */
namespace Ixnovio.Mobile.Modules.Main
{
    public delegate void OnPlayerOutpostRaidedHandler(string outpostId, int newReserve);
}
