using System;
using System.Collections.Generic;
using System.Linq;
using Ixnovio.Api.Poco;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    /// <summary>
    /// The menu of outpost types to build on a claimed vacancy: one entry per type of the map
    /// building list, each kept up to date by the entry itself. The entries call back here, and the
    /// base view state machine listens to the events. The scene disposes it, and it disposes its
    /// entries.
    /// </summary>
    [Binding]
    public class OutpostBuildMenuViewModel : ViewModel, IDisposable
    {
        private IPlayerBuildingsProvider _playerBuildingsProvider;
        private OutpostBuildListEntryViewModel.Factory _entryFactory;
        private ObservableList<OutpostBuildListEntryViewModel> _buildListEntries = new ObservableList<OutpostBuildListEntryViewModel>();

        public event Action<BuildingTypeEntry> OnEntryPurchaseButtonPressed;
        public event Action<BuildingTypeEntry> OnEntryInfoButtonPressed;
        public event Action OnExitButtonPressedEvent;

        /// <summary>
        /// A method rather than a constructor: the entries are injected with this menu, so they can
        /// only be built once it exists.
        /// </summary>
        [Inject]
        public void Inject(IPlayerBuildingsProvider playerBuildingsProvider, OutpostBuildListEntryViewModel.Factory entryFactory)
        {
            _playerBuildingsProvider = playerBuildingsProvider;
            _entryFactory = entryFactory;
            playerBuildingsProvider.OnMapBuildListChange += AddMissingEntries;
            playerBuildingsProvider.GetMapBuildingList().Done(AddMissingEntries);
        }

        [Binding]
        public ObservableList<OutpostBuildListEntryViewModel> BuildListEntries
        {
            get { return _buildListEntries; }
            set
            {
                _buildListEntries = value;
                OnPropertyChanged("BuildListEntries");
            }
        }

        public void EntryPurchaseButtonPressed(BuildingTypeEntry buildingTypeEntry)
        {
            if (OnEntryPurchaseButtonPressed != null)
            {
                OnEntryPurchaseButtonPressed(buildingTypeEntry);
            }
        }

        public void EntryInfoButtonPressed(BuildingTypeEntry buildingTypeEntry)
        {
            if (OnEntryInfoButtonPressed != null)
            {
                OnEntryInfoButtonPressed(buildingTypeEntry);
            }
        }

        [Binding]
        public void OnExitButtonPressed()
        {
            if (OnExitButtonPressedEvent != null)
            {
                OnExitButtonPressedEvent();
            }
        }

        /// <summary>
        /// Existing entries follow list changes themselves; only types new to the list get an entry.
        /// </summary>
        private void AddMissingEntries(IEnumerable<BuildingTypeEntry> buildingTypeEntries)
        {
            foreach (var buildingTypeEntry in buildingTypeEntries)
            {
                if (BuildListEntries.All(entry => entry.EntryType != buildingTypeEntry.BuildingType))
                {
                    BuildListEntries.Add(_entryFactory.Create(buildingTypeEntry));
                }
            }
        }

        public void Dispose()
        {
            _playerBuildingsProvider.OnMapBuildListChange -= AddMissingEntries;
            foreach (var entry in BuildListEntries)
            {
                entry.Dispose();
            }
        }
    }
}
