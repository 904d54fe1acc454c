using Ixnovio.Mobile.Sounds;
using UnityEngine;

namespace Ixnovio.Mobile.AssetBundles.Sounds
{
	/// <summary>
	/// This scriptable object resides in the module and are never replaced.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObjects/Sounds/SoundsUnitSO")]
	public class SoundsUnitSO : ScriptableObject
	{
		/// <summary>
		/// The sounds units.
		/// </summary>
		public SoundsUnit SoundsUnit;
	}
}
