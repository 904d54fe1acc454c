/*
 * Base bindable row for the rank list: rank, username, stars collected and whether the row belongs
 * to the player. Each setter stores its value and raises a change notification under the
 * property's own name. The Gold, Silver, Bronze and Default subclasses add no members, and the
 * factory chooses among them by entry type.
 */
using UnityWeld.Binding;
using Ixnovio.Mobile.UI;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class RankListEntryViewModel : ViewModel
    {
        /// <summary>
        /// All four fields hold their defaults (0, null, 0, false) until a caller sets them.
        /// </summary>
        private int _rank;
        private string _username;
        private int _starsCollected;

        private bool _isPlayer;

        [Inject]
        public RankListEntryViewModel()
        {
        }

        [Binding]
        public int Rank
        {
            get { return _rank; }
            set
            {
                _rank = value;
                // The notified string must match the property name exactly, or the bound view will
                // not refresh; the other setters follow the same rule.
                OnPropertyChanged("Rank");
            }
        }

        [Binding]
        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                OnPropertyChanged("Username");
            }
        }

        [Binding]
        public int StarsCollected
        {
            get { return _starsCollected; }
            set
            {
                _starsCollected = value;
                OnPropertyChanged("StarsCollected");
            }
        }

        [Binding]
        public bool IsPlayer
        {
            get { return _isPlayer; }
            set
            {
                _isPlayer = value;
                OnPropertyChanged("IsPlayer");
            }
        }
    }
}
