/*
 * Holds the status line of the logging-in view; the authentication state machine rewrites it while
 * asset bundles download and restores it when that state exits.
 */
using Ixnovio.Mobile.Modules.Mapping;
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.StateMachine;
using Ixnovio.Mobile.UI;
using Ixnovio.Mobile.UI.DialogService;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using Zenject;

// ReSharper disable UnusedMember.Global -- Called via Reflection

namespace Ixnovio.Mobile.Modules.Authentication
{
	[Binding]
    public class LoggingInViewModel : ViewModel
    {
        #region Constructor

        #endregion

        #region Monobehavior

		#endregion

        #region Properties

        /// <summary>
        /// Default text, the same value that DownloadAssetBundles_Exit writes back.
        /// </summary>
        private string _loggingInText = "Logging in...";

        [Binding]
        public string LoggingInText
        {
            get { return _loggingInText; }
            // Notifies bindings on every set, even when the text is unchanged.
            set
            {
                _loggingInText = value;
                OnPropertyChanged("LoggingInText");
            }
        }

        #endregion 
        #region Button Events
        #endregion
        #region Methods
        #endregion
    }
}
