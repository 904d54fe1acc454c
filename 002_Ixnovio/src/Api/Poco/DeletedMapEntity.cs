/*
 * Takes the vacancy cost after a building is deleted, converting each resource proto in the delete
 * response into a list, or giving an empty list when the proto has none.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class DeletedMapEntity {
        public List<Resource> UpdatedVacantCost { get; set; }
        
        public static implicit operator DeletedMapEntity(BuildingDeleteProtoResponse dto) {
            var deletedBuilding = new DeletedMapEntity
            {
                UpdatedVacantCost = dto.UpdatedVacantCost != null ? dto.UpdatedVacantCost.Select(rp => (Resource) rp).ToList(): new List<Resource>()
            };

            return deletedBuilding;        
        }         
    }
}
