/*
 * Put sends the new theme as a uint; its promise carries no value.
 */
namespace Ixnovio.Api.Internal
{
    using RSG;

    public interface IApiClientPlayerProfileTheme
    {
        IPromise Put(uint newTheme);
    }
}
