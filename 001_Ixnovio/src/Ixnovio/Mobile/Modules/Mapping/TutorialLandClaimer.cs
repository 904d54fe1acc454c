/*
 * Wraps another ILandClaimer for the tutorial. Each method and the OutpostToBuild property pass
 * straight through to the wrapped claimer, and its two events are re-raised as this object's own.
 * ConfirmPurchase also signals a tutorial mapping state after the wrapped purchase starts.
 */
using Ixnovio.Api.Poco;

namespace Ixnovio.Mobile.Modules.Mapping
{
    using Ixnovio.Grid;
    using Zenject;

    public class TutorialLandClaimer : ILandClaimer
    {
        readonly ILandClaimer _realLandClaimer;
        readonly MappingStateSignal _mappingStateSignal;

        [Inject]
        public TutorialLandClaimer(ILandClaimer landClaimer, MappingStateSignal mappingStateSignal)
        {
            _realLandClaimer = landClaimer;
            _mappingStateSignal = mappingStateSignal;
            // Subscribed once in the constructor, so listeners attached to this wrapper hear
            // selections and clean-ups made by the wrapped claimer.
            _realLandClaimer.OnTileSelected += OnTileSelectedReceived;
            _realLandClaimer.OnRemoveAllNodeSelectors += OnRemoveAllNodeSelectorsReceived;
        }

        public BuildingTypeEntry OutpostToBuild
        {
            get { return _realLandClaimer.OutpostToBuild; }
            set { _realLandClaimer.OutpostToBuild = value; }
        }

        public event TileSelectedEventHandler OnTileSelected;
        public event RemoveAllNodeSelectorsEventHandler OnRemoveAllNodeSelectors;

        public void ConfirmPurchase()
        {
            _realLandClaimer.ConfirmPurchase();
            // The wrapped ConfirmPurchase fires Default before returning, so this tutorial state
            // is the last one signalled.
            _mappingStateSignal.Fire(MappingState.TutorialLandClaimWantsToClaimLand);
        }

        public void AddSelectableNode(IMapTile curTile, Node curNode, float nodeSize, int x, int y)
        {
            _realLandClaimer.AddSelectableNode(curTile, curNode, nodeSize, x, y);
        }

        public void CreateGridSelections()
        {
            _realLandClaimer.CreateGridSelections();
        }

        public void RemoveAllNodeSelectors()
        {
            _realLandClaimer.RemoveAllNodeSelectors();
        }

        void OnTileSelectedReceived()
        {
            OnTileSelected?.Invoke();
        }

        void OnRemoveAllNodeSelectorsReceived()
        {
            OnRemoveAllNodeSelectors?.Invoke();
        }
    }
}
