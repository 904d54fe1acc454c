/*
 * Initialise with an access token, send a turnstile event, toggle location collection.
 */
namespace Mapbox.Unity.Telemetry
{
	public interface ITelemetryLibrary 
	{
		void Initialize(string accessToken);

		void SendTurnstile();

		void SetLocationCollectionState(bool enable);
	}
}
