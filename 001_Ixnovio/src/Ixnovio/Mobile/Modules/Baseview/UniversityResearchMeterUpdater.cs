/*
 * Recomputes research progress about once a second while IsResearching is true and
 * CurrentResearchItem is set, then invokes OnPercentageUpdated so listeners can read Percentage.
 * Elapsed time comes from the injected ITime.
 */
namespace Ixnovio.Mobile.Modules.Baseview
{
	using Ixnovio.Api.Poco;
	using Ixnovio.Mobile.Bridge;
	using Ixnovio.Mobile.Time;
	using UnityEngine;
	using UnityEngine.Events;
	using Zenject;

	public class UniversityResearchMeterUpdater : MonoBehaviour
	{
		public UnityEvent OnPercentageUpdated = new UnityEvent();

		/// <summary>
		/// Starting above the 0.95 threshold makes the first check happen on the first qualifying
		/// frame.
		/// </summary>
		private float _checkTimer = 1f;

		public bool IsResearching { get; set; }

		public ResearchItem CurrentResearchItem { get; set; }

		public float Percentage { get; set; }

		private ITime _time;

		[Inject]
		public void InjectUniversityResearchMeterUpdater(ITime time)
		{
			this._time = time;
		}

		private void Update()
		{
			if (this.IsResearching)
			{
				if (this.CurrentResearchItem != null)
				{
					// After a check the timer is reset to 0 and then grows by each frame's delta
					// until it passes 0.95 seconds.
					if (this._checkTimer > 0.95f)
					{
						this.Percentage = this.CalculatePercentage(this.CurrentResearchItem);
						this.OnPercentageUpdated.Invoke();
						this._checkTimer = 0f;
					}
					this._checkTimer += this._time.DeltaTime;
				}
			}
		}

		private float CalculatePercentage(ResearchItem researchitem)
		{
			var startDate = this.CurrentResearchItem.StartedAt;
			var availableAt = this.CurrentResearchItem.AvailableAt;
			// For a 600-second research, 180 seconds after StartedAt this gives 30; the value is
			// not clamped, so it passes 100 after AvailableAt.
			var totalSeconds = (availableAt - startDate).TotalSeconds;
			var percentMade = (float)((Ixnovio.Mobile.Time.IxnovioTime.UtcNow - startDate).TotalSeconds / totalSeconds) * 100;
			return percentMade;
		}
	}
}
