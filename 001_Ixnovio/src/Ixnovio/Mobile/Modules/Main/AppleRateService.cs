using Ixnovio.Common;
using Ixnovio.Mobile.Time;

namespace Ixnovio.Mobile.Modules.Main
{
	public class AppleRateService : IRateService
	{
		public AppleRateService()
		{
		}

		public void RateApp()
		{
			// Rate The Game is no longer a thing in 2.0.
			PlayerSettings.RateGameAtTime = IxnovioTime.UtcNow.AddDays(1000);
		}
	}
}
