/*
 * Drives the loading-screen overlay. It turns the loading service's total progress (0 to 1) into a
 * displayed percentage from 0 to 100 and animates between values. It shows a random tooltip
 * whenever it becomes active. Awake reads the current state and subscribes to the service's
 * progress and screen-added events. The injected services must already be set by then. When total
 * progress reaches 1, it waits for the animated percentage to reach 100, pauses briefly, then
 * re-reads IsActive from the service and fades out the startup music. The tooltip count is found
 * by looking up numbered text keys one after another until a lookup fails.
 */
using System;
using RSG;
using Ixnovio.Extensions;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.LoadingScreen;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    [Binding]
    public class LoadingScreenViewModel : MainViewModel
    {
        private string _tooltip = "Welcome to the world of Atlas Empires!";
        /// <summary>
        /// This stays an empty array for good, because the ActiveViews setter ignores assignments.
        /// </summary>
        private ViewModel[]  _activeViews = new ViewModel[0];
        private ILoadingScreenService _loadingScreenService;
        private ICountLerpController _countLerpController;
        private ITextProvider _textProvider;
        /// <summary>
        /// Holds how many consecutive Tooltip keys, starting at Tooltip1, were found. Only Awake
        /// resets it, so a later activation starts probing after the count already found.
        /// </summary>
        private int _toolTipCount;
        private StartupSoundHandler _startupSoundHandler;
        private bool _isActive;
        private float _loadingScreenPercentage;
        /// <summary>
        /// Generation counter for SetProgress. Only lerp callbacks that carry the current value may
        /// write the percentage.
        /// </summary>
        private uint _loadingPercentageChangedId;
        
        public LoadingScreenViewModel() {
        }

        [Binding]
        public bool IsActive {
            get {
                return _isActive;
            }
            set {
                // The early return stops repeated assignments from re-running tooltip setup or
                // resetting progress.
                if (_isActive == value) {
                    return;
                }

                _isActive = value;
                OnPropertyChanged("IsActive");

                if (_isActive == false)
                {
                    // Deactivating resets the bar to 0, so the next showing starts empty.
                    LoadingScreenPercentage = 0;
                }
                else
                {
                    // Activation starts tooltip discovery. The returned promise is not awaited
                    // here.
                    InitializeTooltips();
                }
            }
        }

        [Binding]
        public float LoadingScreenPercentage {
            get {
                return _loadingScreenPercentage;
            }
            private set {
                // Input is clamped to 0–100; for example, 120 becomes 100 and -5 becomes 0.
                float clampedValue = Mathf.Clamp(value, 0, 100.0f);
                
                if (_loadingScreenPercentage == clampedValue) {
                    return;
                }
            
                _loadingScreenPercentage = clampedValue;
                OnPropertyChanged("LoadingScreenPercentage");
            }
        }
    
        [Binding]
        public string Tooltip {
            get {
                return _tooltip;
            }
            set {
                _tooltip = value;
                OnPropertyChanged("Tooltip");
            }
        }

        private LoadingScreenArtType _backgroundArt;
    
        [Binding]
        public LoadingScreenArtType BackgroundArt {
            get {
                return _backgroundArt;
            }
            set {
                _backgroundArt = value;
                OnPropertyChanged("BackgroundArt");
            }
        }

        [Inject]
        public void LoadingScreenViewModelInject(ILoadingScreenService loadingScreenService, ICountLerpController countLerpController, ITextProvider textProvider)
        {
            _loadingScreenService = loadingScreenService;
            _countLerpController = countLerpController;
            _textProvider = textProvider;
            
            // GetComponent looks only on this GameObject, so the sound handler has to sit on the
            // same object.
            _startupSoundHandler = GetComponent<StartupSoundHandler>();
        }

        private void Awake() {
            _toolTipCount = 0;
            // TotalProgress is a fraction; for example, 0.42 shows as 42.
            LoadingScreenPercentage = _loadingScreenService.TotalProgress * 100;
            _loadingScreenService.OnProgressChanged += LoadingScreenServiceOnProgressChanged;
            _loadingScreenService.OnLoadingScreenAdded += LoadingScreenServiceOnLoadingScreenAdded;
            // Setting IsActive to true here triggers InitializeTooltips.
            IsActive = _loadingScreenService.IsActive;

        }

        private void Start()
        {
            // Reads the state again in case the service's IsActive changed between Awake and
            // Start.
            IsActive = _loadingScreenService.IsActive;
        }

        public override ViewModel[] ActiveViews {
            get {
                return _activeViews;
            }
            set {
                //do nothing!
            }
        }

        private void SetProgress(float newPercentage) {
            // The counter goes back to 0 before it reaches the top of the uint range, so
            // incrementing never overflows.
            if (_loadingPercentageChangedId < uint.MaxValue-1) {
                _loadingPercentageChangedId++;
            } else if (_loadingPercentageChangedId >= uint.MaxValue-1) {
                _loadingPercentageChangedId = 0;
            }

            // Each call captures its own id. If a call with id 5 is followed by one with id 6, the
            // first lerp's step and Done callbacks return early, so only the newest animation
            // updates the bar.
            uint curLoadingPercentageChangedId = _loadingPercentageChangedId;
        
            _countLerpController
                .CountTo(newValue => {
                    if (curLoadingPercentageChangedId != _loadingPercentageChangedId) {
                        return;
                    }
                    // Moves from the currently shown percentage toward the target, with 0.35 as
                    // the last CountTo argument.
                    LoadingScreenPercentage = (float) newValue;
                }, (decimal) LoadingScreenPercentage, (decimal) newPercentage, 0.35f)
                .Done(() => {
                    if (curLoadingPercentageChangedId != _loadingPercentageChangedId) {
                        return;
                    }
                    // Sets the exact target at the end, whatever the last interpolated step was.
                    LoadingScreenPercentage = newPercentage;
                });
        
        }


        private void LoadingScreenServiceOnLoadingScreenAdded() {
            try {
                IsActive = _loadingScreenService.IsActive;
                // A new loading screen changes total progress, so the bar animates to the new
                // value.
                SetProgress(_loadingScreenService.TotalProgress * 100);
            }
            catch (Exception e) {
                Ixnovio.Common.Log.Exception(e.ToString(), "LoadingScreenViewModel.LoadingScreenServiceOnLoadingScreenAdded Failed!");
            }
        }   
    
        /// <summary>
        /// This is async void, so an exception would not reach a caller. The try/catch logs
        /// failures instead.
        /// </summary>
        private async void LoadingScreenServiceOnProgressChanged(string loadingScreenName, float loadingScreenProgress) {
            try {
                SetProgress(_loadingScreenService.TotalProgress * 100);
            
                // Once total progress hits 1, it holds until the animated bar reaches 100. It then
                // waits 0.4 more on the timer, so the full bar is seen before the screen hides.
                if (_loadingScreenService.TotalProgress >= 1.0f) {
                    IPromiseTimer timer = new PromiseTimer().Run();
                    await timer.WaitUntil(timeData => LoadingScreenPercentage >= 100).Await();
                    await timer.WaitFor(0.4f).Await();
                    timer.Stop();
                    // IsActive is taken from the service rather than forced to false, so a newly
                    // added screen can keep the overlay visible.
                    IsActive = _loadingScreenService.IsActive;
                    _startupSoundHandler.FadeOutStartupMusic();                   
                }
                
            }
            catch (Exception e) {
                Ixnovio.Common.Log.Exception(e.ToString(), "LoadingScreenViewModel.LoadingScreenServiceOnProgressChanged() Failed!");
            }
        }

        public IPromise InitializeTooltips() {
            var initalizePromise = new Promise();

            // GetToolTipCount increments _toolTipCount until a Tooltip key lookup fails, and then
            // rejects. That rejection is the normal way out, and it leads to picking a random
            // tooltip.
            GetToolTipCount(_toolTipCount + 1).Done(() => {
                    Debug.Log("Impossible point reached. Recursive tooltip promise resolved");
                    Tooltip = "Welcome to the world of Atlas Empires!";
                    initalizePromise.Reject(new Exception());
                },
                (ex) => {
                    RandomizeTooltip();
                    initalizePromise.Resolve();
                });

            return initalizePromise;
        }

        private void RandomizeTooltip() {
            if (_toolTipCount == 0) {
                Debug.Log("No tooltips available");
                Tooltip = "Welcome to the world of Atlas Empires!";
            } else {
                System.Random rand = new System.Random();
                // Next(n) gives 0 to n-1, and adding 1 matches the 1-based keys; for example, with
                // n = 3 the keys Tooltip1 to Tooltip3 are possible.
                int randomTipNum = rand.Next(_toolTipCount) + 1;
                var tipKey = $"Tooltip{randomTipNum}";

                _textProvider.GetText(tipKey)
                    .Done(tooltip => {
                            Tooltip = tooltip;
                        },
                        ex => {
                            Ixnovio.Common.Log.Exception(ex.Message, $"TextProvider.GetText(\"{tipKey}\") Failed");
                            // A failed lookup falls back to the default welcome text.
                            Tooltip = "Welcome to the world of Atlas Empires!";
                        });
            }
        }

        /// <summary>
        /// Recursive probe: if Tooltip{index} resolves, the count goes up and Tooltip{count+1} is
        /// tried. The first failure rejects through the chain and rejects the returned promise. The
        /// returned promise is only ever rejected.
        /// </summary>
        private IPromise GetToolTipCount(int toolTipIndex) {
            var toolTipPromise = new Promise();

            _textProvider.GetText($"Tooltip{toolTipIndex}")
                .Then(tip => {
                    _toolTipCount++;
                    return GetToolTipCount(_toolTipCount + 1);
                })
                .Done(() => {
                }, ex => {
                    toolTipPromise.Reject(ex);
                });
            return toolTipPromise;
        }
    }

}
