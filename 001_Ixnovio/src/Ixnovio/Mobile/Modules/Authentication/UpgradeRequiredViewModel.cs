/*
 * View model for the upgrade-required view. Its button fetches the API route again and opens the
 * store link from the route, and falls back to an Android market link for this app when the lookup
 * fails.
 */
using Ixnovio.Api;
using Ixnovio.Mobile.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

// ReSharper disable UnusedMember.Global -- Called via Reflection/UnityWeld

namespace Ixnovio.Mobile.Modules.Authentication
{
	[Binding]
    public class UpgradeRequiredViewModel : ViewModel
    {
        private readonly IRequestInfoService _requestInfoService;

        [Inject]
        public UpgradeRequiredViewModel(IRequestInfoService requestInfoService)
        {
            _requestInfoService = requestInfoService;
        }

        [Binding]
        public void OnUpgradeButtonClicked()
        {
            // Each press makes a fresh request rather than reusing the route from the version
            // check.
            _requestInfoService.GetBaseApiUri().Done(apiRoute =>
            {
                Application.OpenURL(apiRoute.GooglePlayStoreUri);
            },
            ex =>
            {
                var appId = Application.identifier;
                Application.OpenURL(string.Format("market://details?id={0}", appId));
            });           
        }
    }
}
