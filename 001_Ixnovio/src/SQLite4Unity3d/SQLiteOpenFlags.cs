namespace SQLite4Unity3d
{
	using System;

	/// <summary>
	/// Flags to be used during the open database call.
	/// </summary>
	[Flags]
	public enum SQLiteOpenFlags
	{
		/// <summary>
		/// Open only as readonly.
		/// </summary>
		ReadOnly = 1,

		/// <summary>
		/// Open as read and write.
		/// </summary>
		ReadWrite = 2,

		/// <summary>
		/// Create if doesn't exist.
		/// </summary>
		Create = 4,

		/// <summary>
		/// Threading mode.
		/// </summary>
		NoMutex = 0x8000,

		/// <summary>
		/// Threading mode.
		/// </summary>
		FullMutex = 0x10000,

		/// <summary>
		/// Use shared cache.
		/// </summary>
		SharedCache = 0x020000,

		/// <summary>
		/// Use private cache.
		/// </summary>
		PrivateCache = 0x040000,

		/// <summary>
		/// Protection levels.
		/// </summary>
		ProtectionComplete = 0x00100000,

		/// <summary>
		/// Protection levels.
		/// </summary>
		ProtectionCompleteUnlessOpen = 0x00200000,

		/// <summary>
		/// Protection levels
		/// </summary>
		ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,

		/// <summary>
		/// Protection levels
		/// </summary>
		ProtectionNone = 0x00400000
	}

}
