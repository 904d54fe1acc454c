/*
 * Keeps sound effects, music and the rate-game time in PlayerPrefs. Each value is read once on
 * first access and then cached in a nullable static field. Setters update both the cache and the
 * stored key.
 */
using Ixnovio.Mobile.Time;
using System;
using UnityEngine;

namespace Ixnovio.Common
{
	public class PlayerSettings
	{
		private static bool? _isSoundFXOn;
		private static bool? _isMusicOn;
		private static DateTime? _rateGameAtTime;

		public static bool IsSoundFXOn
		{
			get
			{
				if (_isSoundFXOn == null)
					_isSoundFXOn = PlayerPrefs.GetInt("PlayerSettings.SoundFX", 1) == 1;
				return _isSoundFXOn == true;
			}

			set
			{
				_isSoundFXOn = value;
				PlayerPrefs.SetInt("PlayerSettings.SoundFX", value ? 1 : 0);
			}
		}

		public static bool IsMusicOn
		{
			get
			{
				if (_isMusicOn == null)
					_isMusicOn = PlayerPrefs.GetInt("PlayerSettings.Music", 1) == 1;
				return _isMusicOn == true;
			}

			set
			{
				_isMusicOn = value;
				PlayerPrefs.SetInt("PlayerSettings.Music", value ? 1 : 0);
			}
		}

		public static DateTime RateGameAtTime
		{
			get
			{
				if (_rateGameAtTime == null)
				{
					string rateGameAtTime = PlayerPrefs.GetString("PlayerSettings.RateGameAtTime", "");
					// On first run nothing is stored, so the time is set to seven days after now
					// and saved at once; later reads reuse it.
					if (string.IsNullOrEmpty(rateGameAtTime))
					{
						DateTime setTime = IxnovioTime.UtcNow;
						setTime = setTime.AddDays(7);
						// The DateTime is kept as its ToBinary long, written as decimal text,
						// which DateTime.FromBinary below turns back into the time.
						rateGameAtTime = setTime.ToBinary().ToString();
						PlayerPrefs.SetString("PlayerSettings.RateGameAtTime", rateGameAtTime);
					}

					long setClickTime;
					if (long.TryParse(rateGameAtTime, out setClickTime))
					{
						_rateGameAtTime = DateTime.FromBinary(setClickTime);
					}
					else
					{
						// Stored text that is not a long is replaced with now plus seven days and
						// overwritten, so the bad value is not parsed again.
						DateTime setTime = IxnovioTime.UtcNow;
						_rateGameAtTime = setTime.AddDays(7);
						PlayerPrefs.SetString("PlayerSettings.RateGameAtTime", _rateGameAtTime.Value.ToBinary().ToString());
					}
				}
				return _rateGameAtTime == null ? IxnovioTime.UtcNow.AddDays(7) : _rateGameAtTime.Value;
			}

			set
			{
				_rateGameAtTime = value;
				// The value is stored in UTC form, so a value read back after a restart is UTC.
				PlayerPrefs.SetString("PlayerSettings.RateGameAtTime", value.ToUniversalTime().ToBinary().ToString());
			}
		}
	}
}
