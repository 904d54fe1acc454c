/*
 * Restarts the game by reloading the active scene through Zenject whenever ResetSignal fires.
 */
using System;
using Ixnovio.Common;
using Ixnovio.Mobile.Signals;
using UnityEngine.SceneManagement;
using Zenject;

namespace Ixnovio.Mobile.Modules.Main
{
    public class ResetManager
    {
        private ZenjectSceneLoader   _zenjectSceneLoader;
        private ResetSignal          _resetSignal;

        public ResetManager()
        {
        }

        /// <summary>
        /// Dependencies arrive by method injection after the parameterless constructor, and the
        /// reset handler is not subscribed until this runs.
        /// </summary>
        [Inject]
        public void Inject(ZenjectSceneLoader zenjectSceneLoader,
                           ResetSignal        resetSignal)
        {
            _zenjectSceneLoader = zenjectSceneLoader;
            _resetSignal        = resetSignal;

            _resetSignal += OnResetSignal;
        }

        private void OnResetSignal()
        {
            try
            {
                // LoadSceneMode.Single closes every loaded scene, so all scene objects are
                // rebuilt; a failure is only logged.
                _zenjectSceneLoader.LoadScene(SceneManager.GetActiveScene().name, LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                Log.Exception(e.ToString(), "ResetManager.OnResetSignal() Failed!");
            }
        }
    }
}
