/*
 * Carries the player's profile fields from a player retrieve response. The implicit conversion
 * copies them directly and substitutes "Anonymous" when the nickname is null.
 */
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class PlayerInfo
    {
        public string Nickname { get; set; }

        public int Avatar { get; set; }

        public uint Theme { get; set; }

        public double PlayableRadius { get; set; }

        public static implicit operator PlayerInfo(PlayerRetrieveProtoResponse dto)
        {
            return new PlayerInfo
            {
                Nickname = dto.NickName ?? "Anonymous",
                Avatar = dto.Avatar,
                Theme = dto.Theme,
                PlayableRadius = dto.PlayableRadius,
            };
        }
    }
}
