using Ixnovio.Common;
using Ixnovio.Mobile.Time;
using UnityEngine;

namespace Ixnovio.Mobile.Modules.Main
{
	public class AndroidRateService : IRateService
	{
		public AndroidRateService()
		{
		}

		public void RateApp()
		{
			var applicationIdentifier = Application.identifier;

			// Opens the Play Store page for this package id.
			Application.OpenURL(string.Format("market://details?id={0}", applicationIdentifier));

			// Rate The Game is no longer a thing in 2.0.
			PlayerSettings.RateGameAtTime = IxnovioTime.UtcNow.AddDays(1000);
		}
	}
}
