/*
 * View model for the authentication module's main view. It exposes the array of child view models
 * currently shown, and the state machine replaces that array to switch between the logging-in,
 * logged-out, error, upgrade and agreement views.
 */
using Ixnovio.Mobile.Signals;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

// ReSharper disable UnusedMember.Global -- Called via Reflection/UnityWeld

namespace Ixnovio.Mobile.Modules.Authentication
{
	[Binding]
    public class AuthenticationUIViewModel : MainViewModel
	{
        #region Properties

	    /// <summary>
	    /// Starts as an empty array rather than null.
	    /// </summary>
	    private Ixnovio.Mobile.UI.ViewModel[] _activeViews = new ViewModel[0];
	    [Binding]
		public override Ixnovio.Mobile.UI.ViewModel[] ActiveViews
		{
			get { return _activeViews; }

			set
			{
				// Reference comparison: assigning the same array instance does nothing, while a
				// new array with identical contents still raises the change, so callers refresh by
				// passing a new array.
				if (_activeViews == value)
				{
					return;
				}
				
				_activeViews = value;

                OnPropertyChanged("ActiveViews");
			}
		}

		#endregion

        #region Monobehavior

        private GameStateSignal gameStateSignal;

        private void Awake()
		{
			// A new empty array passes the reference check, so ActiveViews raises once on Awake.
			ActiveViews = new ViewModel[0];
        }

        #endregion

        #region Button Events
        #endregion
    }
}
