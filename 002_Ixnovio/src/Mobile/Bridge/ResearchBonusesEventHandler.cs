/*
 * Callback that receives the new collection of research bonuses.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void ResearchBonusesEventHandler(IEnumerable<ResearchBonus> newResearchBonuses);
}
