using UnityEngine;
using Zenject;

namespace Ixnovio.Mobile.ZenjectExtensions
{
    /// <summary>
    /// Passes Unity's focus and pause messages on to the injected focus handler. Mobile platforms
    /// send both messages for one switch to the background, so only changes are passed on.
    /// </summary>
    public class ApplicationFocusHandlerManager : MonoBehaviour
    {
        private IApplicationFocusHandler _applicationFocusHandler;
        private bool _hasFocus = true;

        // The Zenject stand-in injects single bindings only; StartupInstaller binds one handler.
        [Inject]
        public void Inject(IApplicationFocusHandler applicationFocusHandler)
        {
            _applicationFocusHandler = applicationFocusHandler;
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            SetFocus(hasFocus);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            SetFocus(!pauseStatus);
        }

        private void SetFocus(bool hasFocus)
        {
            if (_hasFocus == hasFocus || _applicationFocusHandler == null) return;

            _hasFocus = hasFocus;
            if (hasFocus)
            {
                _applicationFocusHandler.OnGainedFocus();
            }
            else
            {
                _applicationFocusHandler.OnLostFocus();
            }
        }
    }
}
