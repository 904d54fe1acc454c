/*
 * Binding adapter that shows an integer as a multiplier label; for example, 5 becomes "x5".
 */
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Adapter(typeof(int), typeof(string))]
    public class IntToMultipliedString : IAdapter
    {
        #region Constructors

        public IntToMultipliedString()
        {
        }

        #endregion


        #region Public methods

        public object Convert(object valueIn, AdapterOptions options)
        {
            // Only ToString is used, so a null input throws here.
            return string.Format("x{0}", valueIn.ToString());
        }

        #endregion
    }
}
