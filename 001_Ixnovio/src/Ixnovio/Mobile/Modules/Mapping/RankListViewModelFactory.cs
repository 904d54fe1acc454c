/*
 * RankListViewModelFactory is the Zenject factory type that callers inject and call Create on.
 * RankListViewModelFactoryHandler maps an entry type to a concrete subclass of
 * RankListEntryViewModel and builds it through the DiContainer, so container injection applies to
 * each entry.
 */
using Zenject;


namespace Ixnovio.Mobile.Modules.Mapping
{
    public class RankListViewModelFactory : Factory<RankListViewModelFactoryHandler.RankListEntryType, RankListEntryViewModel>
    {
    }

    public class RankListViewModelFactoryHandler : IFactory<RankListViewModelFactoryHandler.RankListEntryType, RankListEntryViewModel>
    {
        /// <summary>
        /// Default is the first member and so the enum's zero value; default(RankListEntryType) is
        /// Default.
        /// </summary>
        public enum RankListEntryType
        {
            Default,
            Gold,
            Silver,
            Bronze
        }

        private DiContainer _diContainer;

        public RankListViewModelFactoryHandler(DiContainer diContainer)
        {
            _diContainer = diContainer;
        }

        public RankListEntryViewModel Create(RankListEntryType entryType)
        {
            // For example, Silver builds a SilverRankListEntryViewModel. Default, and any value
            // cast from an int outside the declared members, both fall to the default branch and
            // build a DefaultRankListEntryViewModel.
            switch (entryType)
            {
                case RankListEntryType.Gold:
                    // Each of the four instantiated types derives from RankListEntryViewModel, so
                    // the as cast returns the new instance rather than null.
                    return _diContainer.Instantiate(typeof(GoldRankListEntryViewModel)) as RankListEntryViewModel;
                case RankListEntryType.Silver:
                    return _diContainer.Instantiate(typeof(SilverRankListEntryViewModel)) as RankListEntryViewModel;
                case RankListEntryType.Bronze:
                    return _diContainer.Instantiate(typeof(BronzeRankListEntryViewModel)) as RankListEntryViewModel;
                default:
                    return _diContainer.Instantiate(typeof(DefaultRankListEntryViewModel)) as RankListEntryViewModel;
            }
        }
    }
}
