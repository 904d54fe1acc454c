/*
 * Profile group: Get resolves to PlayerInfo; Nickname, Avatar and Theme each nest a single
 * value-less Put call.
 */
using Ixnovio.Api.Poco;
using RSG;

namespace Ixnovio.Api.Internal
{
    public interface IApiClientPlayerProfile
    {
        IPromise<PlayerInfo> Get();

        IApiClientPlayerProfileNickname Nickname { get; }
        IApiClientPlayerProfileAvatar Avatar { get; }
        IApiClientPlayerProfileTheme Theme { get; }
    }
}
