/*
 * Single argument-less Get that resolves asynchronously to a PlayerVacancy.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerVacancy
    {
        IPromise<PlayerVacancy> Get();
    }
}
