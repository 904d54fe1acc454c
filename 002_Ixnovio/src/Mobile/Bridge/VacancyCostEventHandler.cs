/*
 * Callback that receives the new vacancy cost as a Resource.
 */
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Bridge {

    public delegate void VacancyCostEventHandler(Resource newVacancyCost);
}
