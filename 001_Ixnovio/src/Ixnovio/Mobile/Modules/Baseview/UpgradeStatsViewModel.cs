/*
 * Holds one stat row for the upgrade panel: the current, next, maximum and research-boost values
 * plus a localized label. The label comes from StatType, whose setter looks up text keyed by the
 * enum name and stores it when the text promise resolves. StatString then builds the displayed
 * line from that label and the numbers, choosing the form from IsUpgrading and ResearchBoostStat.
 * IsUpgrading raises no change of its own, so whoever sets it must call UpdateStatString
 * afterwards for bound views to redraw.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
    using Ixnovio.Api.Poco;
    using Ixnovio.Mobile.UI;
    using UnityWeld.Binding;
    using Zenject;

    [Binding]
    public class UpgradeStatsViewModel : ViewModel
    {
        private ITextProvider _textProvider;
        private float _maxStat;
        private float _currentStat;
        private float _nextStat;
        private float _researchBoostStat;

        // binding
        private string _statString;

        // binding
        private StatTypeEnum _statType;

        [Inject]
        public UpgradeStatsViewModel(
                ITextProvider textProvider
                )
        {
            _textProvider = textProvider;
        }

        /// <summary>
        /// Plain property with no notification; UpgradeViewModel sets it and then calls
        /// UpdateStatString on each row.
        /// </summary>
        public bool IsUpgrading { get; set; }

        [Binding]
        public float MaxStat
        {
            get => _maxStat;
            set
            {
                _maxStat = value;
                OnPropertyChanged(nameof(MaxStat));
            }
        }

        [Binding]
        public float CurrentStat
        {
            get => _currentStat;
            set
            {
                _currentStat = value;
                OnPropertyChanged(nameof(CurrentStat));
            }
        }

        [Binding]
        public float NextStat
        {
            get => _nextStat;
            set
            {
                _nextStat = value;
                OnPropertyChanged(nameof(NextStat));
            }
        }

        [Binding]
        public float ResearchBoostStat
        {
            get => _researchBoostStat;
            set
            {
                _researchBoostStat = value;
                OnPropertyChanged(nameof(ResearchBoostStat));
            }
        }


        /// <summary>
        /// The setter stores only the label, while the getter returns the composed line, so reading
        /// back never gives the string that was set.
        /// </summary>
        [Binding]
        public string StatString
        {
            get
            {
                // Upgrading takes precedence over the boost: label "Damage", CurrentStat 10,
                // NextStat 5 gives "Damage: 10+5" even when ResearchBoostStat is 2. If it is not
                // upgrading, boost 2 gives "Damage: 10" followed by " + 2" wrapped in a rich-text
                // colour tag, and boost 0 gives "Damage: 10".
                if (IsUpgrading)
                {
                    return $"{_statString}: {CurrentStat}+{NextStat}";
                }
                else if (ResearchBoostStat > 0)
                {
                    return $"{_statString}: {CurrentStat}<color=#00eaff> + {ResearchBoostStat}</color>";
                }
                return $"{_statString}: {CurrentStat}";
            }
            set
            {
                _statString = value;
                OnPropertyChanged(nameof(StatString));
            }
        }

        [Binding]
        public StatTypeEnum StatType
        {
            get => _statType;
            set
            {
                _statType = value;
                // The label is assigned inside the promise callback, so it can arrive after the
                // StatType notification below; StatString raises its own change when it does.
                _textProvider.GetText(_statType.ToString()).Done(statString =>
                {
                    StatString = statString;
                });
                OnPropertyChanged(nameof(StatType));
            }
        }
        /// <summary>
        /// Next-level increment only, e.g. NextStat 5 gives "+ 5"; the NextStat setter does not
        /// raise a change for this name.
        /// </summary>
        [Binding] public string NextStatAdjusted => $"+ {_nextStat}";

        /// <summary>
        /// The value setters notify only their own names, so this is the way to make views re-read
        /// the composed StatString after IsUpgrading or the numbers change.
        /// </summary>
        public void UpdateStatString()
        {
            OnPropertyChanged("StatString");
        }

        /// <summary>
        /// Zenject factory, so each row gets the text provider injected.
        /// </summary>
        public class Factory : Factory<UpgradeStatsViewModel>{ }
    }
}
