/*
 * Fetches all credits as a promise of a Credit collection.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {
    public interface ICreditsProvider {
        IPromise<IEnumerable<Credit>> GetAllCredits();
    }
}
