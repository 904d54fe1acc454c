/*
 * Holds one row of a battle log for data binding: whether the player was defeated, the opponent's
 * user name and how long ago the battle happened. Each setter stores its value and raises a
 * property-changed notification. OutcomeText has no field of its own. It is worked out from
 * WasDefeated, so a change to that flag also announces OutcomeText.
 */
using System;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    
    [Binding]
    public class BattleEntryViewModel : ViewModel
    {
        /// <summary>
        /// Backs WasDefeated, which is the only input OutcomeText reads.
        /// </summary>
        private bool _wasDefeated;
    
        private string _outcomeText;
        
        private string _userName;

        private TimeSpan _timeAgo;

        [Binding]
        public bool WasDefeated
        {
            get
            {
                return _wasDefeated;
            }
            set
            {
                _wasDefeated = value;
                // The setter raises both notifications on every assignment, even when the value is
                // unchanged, because it does no equality check.
                OnPropertyChanged("WasDefeated");
                // OutcomeText has no setter, so this is the only point where bound views learn
                // that the text changed.
                OnPropertyChanged("OutcomeText");
            }
        }

        [Binding]
        public string OutcomeText
        {
            get
            {
                // For example, true shows "Defeat" and false shows "Defended".
                return WasDefeated ? "Defeat" : "Defended";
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
                // The TimeSpan is passed through as it is, and any formatting is left to the
                // binding.
                OnPropertyChanged("TimeAgo");
            }
        }
    }
}
