/*
 * View model for the outposts screen. It holds the bindable list of outpost entries that the view
 * shows, and it sends the screen back to the player base view when exit is pressed. A research
 * handler walks that list and raises production for the outpost type that matches the completed
 * research.
 */
using Ixnovio.Mobile.UI;
using Ixnovio.Api.Poco;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Mobile.Modules.Baseview
{
    using UnityWeld.Binding;
    using Zenject;

    [Binding]
    public class OutpostsViewModel : ViewModel
    {
        private BaseViewStateSignal _baseViewStateSignal;
        private Ixnovio.Mobile.Bridge.IUniversityProvider _universityProvider;

        private ObservableList<OutpostsEntryViewModel> _outpostEntryList = new ObservableList<OutpostsEntryViewModel>();

        [Inject]
        public OutpostsViewModel(BaseViewStateSignal baseViewStateSignal, Ixnovio.Mobile.Bridge.IUniversityProvider universityProvider)
        {
            _baseViewStateSignal = baseViewStateSignal;
            _universityProvider = universityProvider;
        }

        [Binding]
        public ObservableList<OutpostsEntryViewModel> OutpostEntryList 
        { 
            get { return _outpostEntryList; } 
            set { _outpostEntryList = value; } 
        }
        
        /// <summary>
        /// Each research type affects only one outpost type. Lumber production research changes
        /// lumber mill outposts, stone production research changes stone quarry outposts, and any
        /// other research leaves the list as it is.
        /// </summary>
        private void UpdateAfterResearch(ResearchItem researchItem)
        {
            if (researchItem.ItemType == ResearchTypeEnum.LumberProductionLevel1)
            {
                foreach (OutpostsEntryViewModel model in OutpostEntryList)
                {
                    if (model.BuildingTypeEnum == BuildingTypeEnum.LumberMillOutpost)
                    {
                        // For each matching outpost, the current amount is stored as the reserve
                        // and the interaction time is reset to now. Only then is the rate raised
                        // by 5% and truncated to an int, so 20 becomes 21 and 19 stays 19, because
                        // 19.95 is cut down.
                        model.ResourceReserve = model.ResourceAmount;
                        model.LastInteraction = IxnovioTime.UtcNow;
                        model.ProductionRate = (int)(model.ProductionRate * 1.05);
                    }
                }
            }

            if (researchItem.ItemType == ResearchTypeEnum.StoneProductionLevel1)
            {
                foreach (OutpostsEntryViewModel model in OutpostEntryList)
                {
                    if (model.BuildingTypeEnum == BuildingTypeEnum.StoneQuarryOutpost)
                    {
                        model.ResourceReserve = model.ResourceAmount;
                        model.LastInteraction = IxnovioTime.UtcNow;
                        model.ProductionRate = (int)(model.ProductionRate * 1.05);
                    }
                }
            }
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            _baseViewStateSignal.Fire(BaseViewState.PlayerBaseView);
        }
    }

}
