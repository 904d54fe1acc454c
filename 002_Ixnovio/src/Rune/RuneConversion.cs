using System;

namespace Ixnovio.Rune
{
	/// <summary>
	/// The runes it takes to finish a wait at once: one rune for every minute started.
	/// </summary>
	public static class RuneConversion
	{
		public const uint SecondsPerRune = 60;

		public static int ConvertToRunes(uint seconds)
		{
			return (int)Math.Ceiling(seconds / (double)SecondsPerRune);
		}
	}
}
