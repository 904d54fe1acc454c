/*
 * Alert icon group; its only member leads to the Deactivate call.
 */
namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerAlertIcons
    {
        IApiClientPlayerAlertIconsDeactivate Deactivate { get; }
    }
}
