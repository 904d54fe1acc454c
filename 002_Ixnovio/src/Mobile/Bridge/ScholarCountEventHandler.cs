/*
 * Callback that receives the new scholar count as an unsigned integer.
 */
namespace Ixnovio.Mobile.Bridge {

    public delegate void ScholarCountEventHandler(uint newScholarCount);
}
