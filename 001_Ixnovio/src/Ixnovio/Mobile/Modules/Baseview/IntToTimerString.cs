/*
 * Binding adapter that formats a number of seconds as a short timer label.
 */
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [Adapter(typeof(int), typeof(string))]
    public class IntToTimerString : IAdapter
    {
        #region Constructors

        public IntToTimerString()
        {
        }

        #endregion


        #region Public methods

        public object Convert(object valueIn, AdapterOptions options)
        {
            var secs = (int) valueIn;
            // Values of 60 and above split into minutes and leftover seconds: 125 gives "2m 5s"
            // and 60 gives "1m 0s", while 59 stays "59s".
            if (secs > 59)
            {
                var mins = secs/60;
                var remainingSecs = secs%60;

                return string.Format("{0}m {1}s", mins, remainingSecs);
            }
            else
            {
                return string.Format("{0}s", secs);
            }
        }

        #endregion
    }
}
