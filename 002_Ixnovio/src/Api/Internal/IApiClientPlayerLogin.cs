/*
 * Login group; its only member exposes the Facebook login call.
 */
namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerLogin
    {
        IApiClientPlayerLoginFacebook Facebook { get; }
    }
}
