/*
 * Callback that receives the new citizen tax rate as an unsigned integer.
 */
namespace Ixnovio.Mobile.Bridge {

    public delegate void CitizenTaxRateEventHandler(uint newCitizenTaxRate);
}
