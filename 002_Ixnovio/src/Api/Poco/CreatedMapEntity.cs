/*
 * Converts a building creation response into the created building and the next vacancy cost. A
 * missing building becomes a default MapEntity and missing costs an empty list, unlike
 * BuildingCreation, which keeps only the cost.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class CreatedMapEntity {
        public MapEntity CreatedBuilding { get; set; }
        public List<Resource> NextVacancyCost { get; set; }

        public static implicit operator CreatedMapEntity(BuildingCreateProtoResponse dto) {
            var createdBuilding = new CreatedMapEntity
            {
                CreatedBuilding = dto.CreatedBuilding != null ? (MapEntity) dto.CreatedBuilding : new MapEntity(),
                NextVacancyCost = dto.NextVacantCost != null ? dto.NextVacantCost.Select(rp => (Resource) rp).ToList() : new List<Resource>()
            };

            return createdBuilding;        
        }         
    }
}
