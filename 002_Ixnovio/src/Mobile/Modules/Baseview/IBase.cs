/*
 * Describes one base: its name, its buildings keyed by Vector2 coordinate, whether it is the
 * player's own base, and its list of building type entries.
 */
using System.Collections.Generic;
using Ixnovio.Api.Poco;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Baseview
{
    public interface IBase
    {
        string Name { get; set; }
        /// <summary>
        /// As a Dictionary keyed by coordinate, each coordinate holds at most one building.
        /// </summary>
        Dictionary<Vector2, ParcelBuilding> ParcelBuildings { get; set; }
        bool IsPlayers {get; set; }
        List<ParcelBuildingTypeEntry> ParcelBuildingTypeEntries { get; set; }
    }
}
