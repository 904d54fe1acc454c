/*
 * Receives response payloads: resource, achievement and alert-icon parts, a title and message
 * pair, and a general IProtoResponseBase through UseDefaultResponse.
 */
namespace Ixnovio.Api
{
    using Ixnovio.Communication.Protobuf;

    public interface IResponseHandler
    {
        void UseResourceResponse(IResourceResponse resourceResponse);
        void UseAchievementResponse(IAchievementResponse achievementResponse);
        void UseAlertIconResponse(IAlertIconResponse alertIconResponse);

        void HandleMessage(string title, string message);
        void UseDefaultResponse(IProtoResponseBase protoResponseBase);
    }
}
