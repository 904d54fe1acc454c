/*
 * Converts the battle validation response into the resources gained, the outcome, and the barrack
 * units split into available and still-training sets.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Communication.Protobuf.Battle;

namespace Ixnovio.Api.Poco
{
    public class BattleValidation
    {
        public List<Resource> ResourcesGained { get; set; }        
        public BattleOutcome BattleOutcome { get; set; }
        public IEnumerable<BarrackUnit> AvailableBarrackUnits { get; set; }
        public IEnumerable<BarrackUnit> TrainingBarrackUnits { get; set; }

        /// <summary>
        /// ResourcesGained is materialised with ToList, but both unit sequences are deferred
        /// Selects. Each enumeration of those sequences creates new BarrackUnit objects and reads
        /// the proto again. A null proto list gives an empty list for all three collections.
        /// </summary>
        public static implicit operator BattleValidation(BattleValidateProtoResponse dto)
        {
            var battleValidation = new BattleValidation
            {
                ResourcesGained = dto.ResourcesGained != null ? dto.ResourcesGained.Select(rp => (Resource)rp).ToList() : new List<Resource>(),
                BattleOutcome = (BattleOutcome)dto.BattleOutcome,
                AvailableBarrackUnits = dto.AvailableTroopUnits != null ? dto.AvailableTroopUnits.Select(bup => (BarrackUnit) bup) : new List<BarrackUnit>(),
                TrainingBarrackUnits = dto.TrainingTroopUnits != null ? dto.TrainingTroopUnits.Select(bup => (BarrackUnit)bup) : new List<BarrackUnit>()                 
            };

            return battleValidation;
        }
    }
}
