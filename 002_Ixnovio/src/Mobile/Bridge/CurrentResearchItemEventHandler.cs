/*
 * Callback that receives the new current research item.
 */
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void CurrentResearchItemEventHandler(ResearchItem newResearchItem);
}
