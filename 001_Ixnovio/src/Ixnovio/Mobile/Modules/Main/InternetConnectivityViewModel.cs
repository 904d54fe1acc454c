/*
 * Shows a blocking no-connection screen with a retry button and keeps watching connectivity.
 * Injection stores the services and subscribes OnNoConnectivitySignal, which switches to startup
 * mode and shows the screen at once. Start loads the message and button texts, falling back to
 * built-in strings on failure. Update checks the connection whenever more than five seconds of
 * time deltas have built up. Outside startup mode it shows the screen after two failed checks in a
 * row, and it enables the retry button once a check succeeds while the screen is up.
 */
using System;
using RSG;
using Ixnovio.Common;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.Time;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.InternetConnectivity;
using UnityWeld.Binding;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
	[Binding]
	public class InternetConnectivityViewModel : MainViewModel
	{
		private ITextProvider _textProvider;
		private IInternetConnectivityService _internetConnectivityService;
		private ResetSignal _resetSignal;
		private NoInternetConnectionSignal _noInternetConnectionSignal;
		private ITime _time;

		private float _timeElapsed;
		private bool _hasFailedPreviousCheck;

		private bool _isInStartup;

		private string _errorMessage;
		private string _buttonMessage;

		private bool _screenIsActive;
		private bool _buttonIsActive;

		private ViewModel[] _activeViews = new ViewModel[0];

		[Inject]
		public void InternetConnectivityViewModelInject(ITextProvider textProvider, IInternetConnectivityService internetConnectivityService,
			ITime time, ResetSignal resetSignal, NoInternetConnectionSignal noInternetConnectionSignal)
		{
			_textProvider = textProvider;
			_internetConnectivityService = internetConnectivityService;
			_time = time;
			_resetSignal = resetSignal;
			_noInternetConnectionSignal = noInternetConnectionSignal;

			// This subscription lets the signal show the screen before any periodic check has run.
			_noInternetConnectionSignal += OnNoConnectivitySignal;
		}

		[Binding]
		public string ErrorMessage
		{
			get { return _errorMessage; }
			set
			{
				_errorMessage = value;
				OnPropertyChanged("ErrorMessage");
			}
		}

		[Binding]
		public string ButtonMessage
		{
			get { return _buttonMessage; }
			set
			{
				_buttonMessage = value;
				OnPropertyChanged("ButtonMessage");
			}
		}

		[Binding]
		public bool ScreenIsActive
		{
			get { return _screenIsActive; }
			set
			{
				if (_screenIsActive == value)
				{
					return;
				}
				_screenIsActive = value;
				OnPropertyChanged("ScreenIsActive");
			}
		}

		[Binding]
		public bool ButtonIsActive
		{
			get { return _buttonIsActive; }
			set
			{
				if (_buttonIsActive == value)
				{
					return;
				}
				_buttonIsActive = value;
				OnPropertyChanged("ButtonIsActive");
			}
		}

		public override ViewModel[] ActiveViews
		{
			get { return _activeViews; }
			set { } // there is no way to trigger viewmodels to stop listening, just dont set them. 
		}

		[Binding]
		public void OnRetryButtonPressed()
		{
			// In startup mode Retry also fires the reset signal. _isInStartup is only ever set to
			// true in this class, so once the signal has arrived every later Retry fires the
			// reset.
			if (_isInStartup)
			{
				_resetSignal.Fire();
			}

			ScreenIsActive = false;
		}

		private void Start()
		{
			// Each text has a fallback used when its lookup rejects, so the labels still get text
			// when the text bundle can't be read.
			_textProvider.GetText("NoInternetConnection").Done((text) =>
			{
				ErrorMessage = text;
			},
			(ex) =>
			{
				Log.Exception(ex.Message, "Could Not Find Text Asset Bundle");
				ErrorMessage = "Unable to detect network.\nCheck your connection and try again.";
			});

			_textProvider.GetText("Retry").Done((text) =>
			{
				ButtonMessage = text;
			},
			(ex) =>
			{
				Log.Exception(ex.Message, "Could Not Find Text Asset Bundle");
				ButtonMessage = "Retry";
			});
		}

		private void Update()
		{
			// Resetting to zero instead of subtracting 5 drops the overshoot: with 5.03 s
			// accumulated, the next check comes a little over 5 s later, not 4.97 s.
			_timeElapsed += _time.DeltaTime;
			if (_timeElapsed > 5.0f)
			{
				_timeElapsed = 0.0f;
				_internetConnectivityService.CheckConnection().Done((isConnected) => 
				{
					if (isConnected)
					{
						_hasFailedPreviousCheck = false;
						// The button is raised only while the screen is visible, and it is not
						// lowered here if the connection drops again.
						if (ScreenIsActive)
						{
							ButtonIsActive = true;
						}
					}
					else if (!_isInStartup)
					{
						// Two consecutive failures are needed: the first only sets the flag and
						// the second shows the screen and clears it, so a single failure between
						// successes never shows the screen.
						if (_hasFailedPreviousCheck == true)
						{
							_hasFailedPreviousCheck = false;
							ScreenIsActive = true;
						}
						else
						{
							_hasFailedPreviousCheck = true;
						}
					}
				});
			}
		}

		private void OnNoConnectivitySignal()
		{
			// Exceptions thrown by property-change listeners are logged so they don't escape into
			// the signal's dispatch.
			try
			{
				_isInStartup = true;
				ScreenIsActive = true;
			}
			catch (Exception ex)
			{
				Log.Exception($"{ex}", $"{nameof(InternetConnectivityViewModel)}.{nameof(OnNoConnectivitySignal)}() Failed!");
			}
		}
	}
}
