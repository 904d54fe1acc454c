/*
 * Forwards UnityEngine.Time values through ITime and adds an NTP-corrected UTC clock. NtpUtcTime
 * resolves the configured NTP host, asks an NtpClient for a correction offset, caches it and adds
 * it to the system UTC time. OnLostFocus clears the cache, so the first read after a focus change
 * queries again. Any failure returns plain system time without caching, so later reads retry. DNS
 * resolution runs synchronously inside the getter.
 */
using System;
using System.Net.Sockets;
using Ixnovio.Common;
using Ixnovio.Mobile.ZenjectExtensions;
using UnityEngine;
using Ixnovio.Ntp;

namespace Ixnovio.Mobile.Time
{
	public class UnityTime : ITime, IApplicationFocusHandler
	{

		public float DeltaTime {
			get { return UnityEngine.Time.deltaTime;}
		}

		public float FixedDeltaTime {
			get { return UnityEngine.Time.fixedDeltaTime;}
		}

		public float FixedTime {
			get { return UnityEngine.Time.fixedTime;}
		}

		public float FixedUnscaledDeltaTime {
			get { return UnityEngine.Time.fixedUnscaledDeltaTime;}
		}

		public float FixedUnscaledTime {
			get { return UnityEngine.Time.fixedUnscaledTime;}
		}

		public int FrameCount {
			get { return UnityEngine.Time.frameCount;}
		}

		public float RealtimeSinceStartup {
			get { return UnityEngine.Time.realtimeSinceStartup;}
		}

		public float SmoothDeltaTime {
			get { return UnityEngine.Time.smoothDeltaTime;}
		}

		public float Time {
			get { return UnityEngine.Time.time;}
		}
		
		public float TimeScale {
			get { return UnityEngine.Time.timeScale;}
			// Writes Unity's global time scale, which changes every scaled time value for the
			// whole game.
			set { UnityEngine.Time.timeScale = value; }
		}

		public float TimeSinceLevelLoad {
			get { return UnityEngine.Time.timeSinceLevelLoad;}
		}

		public float UnscaledDeltaTime {
			get { return UnityEngine.Time.unscaledDeltaTime;}
		}

		public float UnscaledTime {
			get { return UnityEngine.Time.unscaledTime;}
		}
		
		public DateTime SystemUtcTime
		{
			get
			{
				return DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Null means no offset has been obtained yet; only a successful GetCorrectionOffset sets
		/// it.
		/// </summary>
		private TimeSpan? _ntpUtcTimeOffset = null;
		
		public void OnGainedFocus()
		{
		}

		public void OnLostFocus()
		{
			_ntpUtcTimeOffset = null;
		}

		public DateTime NtpUtcTime
		{
			get
			{

				// * Time offset needs to be nullable so that if the NTP service is unavailable on startup, we don't cache an offset of 0 *
				if (_ntpUtcTimeOffset == null || _ntpUtcTimeOffset.HasValue == false)
				{
					
					// * Start by resolving an IP for the ntp service *

					System.Net.IPAddress ip = null;
					try
					{
						var addresslist = System.Net.Dns.GetHostAddresses(Configuration.CurNtpHost);
						if (addresslist.Length > 0)
						{
							// Only the first resolved address is used; an empty list falls back to
							// a hard-coded literal address.
							ip = addresslist[0];
						}
						else if (!System.Net.IPAddress.TryParse("216.239.35.4", out ip))
						{
							return DateTime.UtcNow;
						}
					}
					catch (Exception e)
					{
						Log.Exception(e.ToString(), "UnityTime.NtpUtcTime getting ntp IP failed");
						return DateTime.UtcNow;
					}

					if (ip != null)
					{
						try
						{
							using (var ntpClient = new NtpClient(ip, Configuration.CurNtpPort))
							{
								_ntpUtcTimeOffset = ntpClient.GetCorrectionOffset();
							}
						}
						catch (Exception e)
						{
							// Leaves the offset null, so this read returns system time and the
							// next read retries.
							Log.Exception(e.ToString(), "UnityTime.NtpUtcTime getting ntpClient offset failed");
						}
					}
				}

				if (_ntpUtcTimeOffset != null && _ntpUtcTimeOffset.HasValue)
				{
					// For example, a system clock reading 12:00:00 with an offset of +3 seconds
					// returns 12:00:03.
					return DateTime.UtcNow + _ntpUtcTimeOffset.Value;
				}
				else
				{
					return DateTime.UtcNow;
				}

			}
		}

	}
}
