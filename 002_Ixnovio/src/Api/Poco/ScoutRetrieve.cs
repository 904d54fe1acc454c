/*
 * Shapes a battle scout response into the available resources, the defender's display name, the
 * cost of the battle and the time the cooldown ends, through an implicit conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class ScoutRetrieve
    {
        public List<Resource> AvailableResources { get; set; }

        public string DefendersNickName { get; set; }

        public List<Resource> BattleCost { get; set; }

        public DateTime CooldownElapsedAt { get; set; }

        public static implicit operator ScoutRetrieve(BattleScoutProtoResponse dto)
        {
            // Null resource lists become empty lists, and a null or empty nickname is shown as
            // "Anonymous".
            return new ScoutRetrieve
            {
                AvailableResources = dto.AvailableResources?.Select(rp => (Resource) rp).ToList() ?? new List<Resource>(),
                DefendersNickName = !String.IsNullOrEmpty(dto.DefendersNickName) ? dto.DefendersNickName : "Anonymous",
                BattleCost = dto.BattleCost?.Select(bc => (Resource) bc).ToList() ?? new List<Resource>(),
                CooldownElapsedAt = dto.CooldownElapsedAt
            };
        }
    }
}
