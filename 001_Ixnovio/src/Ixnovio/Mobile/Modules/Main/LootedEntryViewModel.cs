/*
 * Holds one row of a looting log for data binding: which resource type was lost, how much was
 * taken, who took it and how long ago. Each setter stores its value and raises a property-changed
 * notification for its own name, with no check for an unchanged value. Nothing here validates or
 * derives values, so the amount and elapsed time are shown as they were assigned.
 */
using System;
using Ixnovio.Communication.Protobuf;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    
    [Binding]
    public class LootedEntryViewModel : ViewModel
    {
        /// <summary>
        /// The resource type comes from the protobuf ItemTypeEnum, so the binding gets the same
        /// value the message carried.
        /// </summary>
        private ItemTypeEnum _resourceLost;
        
        /// <summary>
        /// The amount is not clamped, so whatever integer is assigned is what gets shown.
        /// </summary>
        private int _lootedAmount;
        
        private string _userName;

        private TimeSpan _timeAgo;

        [Binding]
        public ItemTypeEnum ResourceLost
        {
            get
            {
                return _resourceLost;
            }
            set
            {
                _resourceLost = value;
                // The notification is raised on every assignment, even if the value is unchanged.
                OnPropertyChanged("ResourceLost");
            }
        }

        [Binding]
        public int LootedAmount
        {
            get
            {
                return _lootedAmount;
            }
            set
            {
                _lootedAmount = value;
                // The bound view refreshes each time, even when the same amount is set again.
                OnPropertyChanged("LootedAmount");
            }
        }

        [Binding]
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                // A null name is stored and announced like any other value.
                OnPropertyChanged("UserName");
            }
        }
        
        [Binding]
        public TimeSpan TimeAgo
        {
            get
            {
                return _timeAgo;
            }
            set
            {
                _timeAgo = value;
                // The elapsed time is not formatted here, so the view decides how to show it.
                OnPropertyChanged("TimeAgo");
            }
        }
    }
}
