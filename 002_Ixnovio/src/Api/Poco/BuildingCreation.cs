/*
 * Reads only the cost of the next vacant building slot from a building creation response;
 * CreatedMapEntity converts the same response type implicitly and also keeps the created building.
 */
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Communication.Protobuf;

namespace Ixnovio.Api.Poco
{
    public class BuildingCreation {
        public List<Resource> NextVacantCost { get; set; }

        public static explicit operator BuildingCreation(BuildingCreateProtoResponse dto) {
            var buildingCreation = new BuildingCreation();

            buildingCreation.NextVacantCost = dto.NextVacantCost == null ? new List<Resource>() : 
                dto.NextVacantCost?.Select(rp => (Resource) rp).ToList();

            return buildingCreation;
        }
    }
}
