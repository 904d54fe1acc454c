/*
 * Callback that receives the new citizen count as an unsigned integer.
 */
namespace Ixnovio.Mobile.Bridge {

    public delegate void CitizenCountEventHandler(uint newCitizenCount);
}
