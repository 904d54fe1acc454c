/*
 * Bindable holder for the research node view models of one research level, created through its
 * nested Zenject factory. Replacing the list raises change notifications under the names
 * DefenseResearchNodes, ResourceResearchNodes and BaseResearchNodes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using Zenject;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Grid;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;

namespace Ixnovio.Mobile.Modules.Baseview
{
    [UnityWeld.Binding.Binding]
    public class ResearchLevelViewModel : ViewModel
    {
        /// <summary>
        /// Starts as an empty list, so bindings never see null before a list is assigned.
        /// </summary>
        private ObservableList<ResearchNodeViewModel> _researchNodes = new ObservableList<ResearchNodeViewModel>();

        public class Factory : Factory<ResearchLevelViewModel> { }

        [Inject]
        public ResearchLevelViewModel()
        {

        }

        [Binding]
        public ObservableList<ResearchNodeViewModel> ResearchNodes
        {
            get { return _researchNodes; }
            set
            {
                _researchNodes = value;

                OnPropertyChanged("DefenseResearchNodes");
                OnPropertyChanged("ResourceResearchNodes");
                OnPropertyChanged("BaseResearchNodes");
            }
        }
    }
}
