/*
 * Supplies the culture to use as a promise of CultureInfo.
 */
using System.Globalization;
using RSG;


namespace Ixnovio.Common {
    public interface ICultureProvider {
        IPromise<CultureInfo> GetCulture();
    }
}
