using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Baseview
{
    /// <summary>
    /// Upgrade screen row for a sentry post: how many sentries it holds and their range at the next
    /// level.
    /// </summary>
    [Binding]
    public class SentryDetailsViewModel : ViewModel
    {
        private int _sentryCount;
        private int _range;

        [Binding]
        public int SentryCount
        {
            get => _sentryCount;
            set
            {
                _sentryCount = value;
                OnPropertyChanged(nameof(SentryCount));
            }
        }

        [Binding]
        public int Range
        {
            get => _range;
            set
            {
                _range = value;
                OnPropertyChanged(nameof(Range));
            }
        }

        public class Factory : Factory<SentryDetailsViewModel> { }
    }
}
