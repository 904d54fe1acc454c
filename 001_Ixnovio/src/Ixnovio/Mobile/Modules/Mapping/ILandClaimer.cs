/*
 * Claims land on map tiles: CreateGridSelections and AddSelectableNode build selectable nodes from
 * a tile, node, size and x, y indices, ConfirmPurchase completes the claim, and
 * RemoveAllNodeSelectors clears them. Two parameterless events report tile selection and selector
 * removal; OutpostToBuild holds the chosen building type.
 */
namespace Ixnovio.Mobile.Modules.Mapping
{
    using Ixnovio.Grid;
    using UnityEngine;
    using Ixnovio.Api.Poco;
    using RSG;

    public delegate void TileSelectedEventHandler();
    public delegate void RemoveAllNodeSelectorsEventHandler();

    public interface ILandClaimer
    {
        event TileSelectedEventHandler OnTileSelected;

        event RemoveAllNodeSelectorsEventHandler OnRemoveAllNodeSelectors;

        void CreateGridSelections();

        void ConfirmPurchase();

        void RemoveAllNodeSelectors();

        void AddSelectableNode(IMapTile curTile, Node curNode, float nodeSize, int x, int y);

        BuildingTypeEntry OutpostToBuild { get; set; }
    }
}
