/*
 * Binding view model for one credits section: a header text plus an observable list of name view
 * models. CreateEntryNames appends the names one at a time, 0.075 seconds apart, and returns a
 * promise resolved after the last one is added.
 */
using System.Collections.Generic;
using RSG;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Mapping
{
    [Binding]
    public class CreditsEntryViewModel : ViewModel
    {
        private CreditsEntryNamesViewModel.Factory _creditsEntryNamesViewModelFactory;

        private ObservableList<CreditsEntryNamesViewModel> _creditEntryNames = new ObservableList<CreditsEntryNamesViewModel>();
        private string _headerText;

        #region Zenject Constructor

        [Inject]
        public CreditsEntryViewModel(CreditsEntryNamesViewModel.Factory creditsEntryNamesViewModelFactory)
        {
            _creditsEntryNamesViewModelFactory = creditsEntryNamesViewModelFactory;
        }

        #endregion

        #region Public Properties

        [Binding]
        public ObservableList<CreditsEntryNamesViewModel> CreditEntryNames
        {
            get { return _creditEntryNames; }
            set
            {
                _creditEntryNames = value;
                OnPropertyChanged("CreditEntryNames");
            }
        }

        [Binding]
        public string HeaderText
        {
            get { return _headerText; }

            set
            {
                _headerText = value;
                OnPropertyChanged("HeaderText");
            }
        }

        #endregion

        #region View Model Handlers

        /// <summary>
        /// Builds one deferred step per name, and Promise.Sequence runs the steps in order. Each
        /// step waits 0.075 s on the shared timer before creating and appending its name, so three
        /// names finish after about 0.225 s. With no names the sequence resolves at once. The
        /// returned promise resolves only if every step succeeds.
        /// </summary>
        public IPromise CreateEntryNames(IEnumerable<string> names)
        {
            var promise = new Promise();

            var nameEntryPromises = new List<System.Func<IPromise>>();

            var promiseTimer = new PromiseTimer();

            foreach (var name in names)
            {
                // The lambda captures the foreach variable, and since C# 5 each iteration gets its
                // own copy, so each step adds its own name.
                nameEntryPromises.Add(() =>
                {
                    return promiseTimer.WaitFor(0.075f).Then(() =>
                    {
                        var creditsEntryNameViewModel = _creditsEntryNamesViewModelFactory.Create();
                        creditsEntryNameViewModel.Name = name;
                        CreditEntryNames.Add(creditsEntryNameViewModel);
                    });
                });
            }

            promiseTimer.Run();

            Promise.Sequence(nameEntryPromises)
            .Then(() => { promiseTimer.Stop(); })
            .Done(() =>
            {
                promise.Resolve();
            });

            return promise;
        }


        #endregion

        public class Factory : Factory<CreditsEntryViewModel>
        {
        }
    }
}
