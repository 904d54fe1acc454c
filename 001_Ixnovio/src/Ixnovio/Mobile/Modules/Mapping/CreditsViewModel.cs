/*
 * Binding view model for the credits screen. On construction it fetches every credits section from
 * the provider. For each section it creates an entry view model with its header, starts that
 * entry's timed name reveal and appends it to CreditEntries. The exit button returns the mapping
 * state to the user profile.
 */
using RSG;
using Ixnovio.Api.Poco;
using Ixnovio.Common;
using Ixnovio.Mobile.Bridge;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class CreditsViewModel : ViewModel
    {
        #region Private Fields

        private ICreditsProvider _creditsProvider;
        private MappingStateSignal _mappingStateSignal;
        private CreditsEntryViewModel.Factory _creditsEntryViewModelFactory;

        private ObservableList<CreditsEntryViewModel> _creditEntries = new ObservableList<CreditsEntryViewModel>();

        #endregion

        #region Zenject Constructor

        [Inject]
        public CreditsViewModel(MappingStateSignal mappingStateSignal, ICreditsProvider creditsProvider, CreditsEntryViewModel.Factory creditsEntryViewModelFactory)
        {
            _mappingStateSignal = mappingStateSignal;
            _creditsProvider = creditsProvider;
            _creditsEntryViewModelFactory = creditsEntryViewModelFactory;

            SetupCreditText();
        }

        #endregion

        #region Binding Events

        [Binding]
        public void OnExitButtonPressed()
        {
            _mappingStateSignal.Fire(MappingState.UserProfile);
        }

        #endregion

        #region Properties

        [Binding]
        public ObservableList<CreditsEntryViewModel> CreditEntries
        {
            get { return _creditEntries; }
            set
            {
                _creditEntries = value;
                OnPropertyChanged("CreditEntries");
            }
        }

        #endregion

        #region View Model Handlers

        /// <summary>
        /// The returned promise resolves on success and on failure alike; failures are only logged,
        /// so callers never see a rejection. Entries are added at once while their names keep
        /// appearing afterwards, because CreateEntryNames' promise is not awaited.
        /// </summary>
        private IPromise SetupCreditText()
        {
            var promise = new Promise();

            _creditsProvider.GetAllCredits().Done(allCredits =>
            {
                foreach (var credit in allCredits)
                {
                    var creditsEntryViewModel = _creditsEntryViewModelFactory.Create();
                    creditsEntryViewModel.HeaderText = credit.Header;
                    creditsEntryViewModel.CreateEntryNames(credit.Names);
                    CreditEntries.Add(creditsEntryViewModel);

                }

                promise.Resolve();

            }, ex =>
            {
                Ixnovio.Common.Log.Exception(ex.Message, "CreditsViewModel.SetupCreditText");

                promise.Resolve();
            });

            return promise;
        }

        #endregion
    }
}
