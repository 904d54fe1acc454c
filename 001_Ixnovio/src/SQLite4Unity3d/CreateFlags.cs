namespace SQLite4Unity3d
{
	using System;

	/// <summary>
	/// Flags for creating tables.
	/// </summary>
	[Flags]
	public enum CreateFlags
	{
		/// <summary>
		/// Use no flags.
		/// </summary>
		None = 0,

		/// <summary>
		/// Use implicit primary key.
		/// </summary>
		ImplicitPK = 1,

		/// <summary>
		/// Use implicit index.
		/// </summary>
		ImplicitIndex = 2,

		/// <summary>
		/// Use all implicit data rules.
		/// </summary>
		AllImplicit = 3,

		/// <summary>
		/// Use auto increment PK. This also applies the implicit primary key.
		/// </summary>
		AutoIncPK = 4
	}

}
