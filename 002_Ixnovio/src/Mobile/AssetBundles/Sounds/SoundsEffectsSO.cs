using UnityEngine;
using Ixnovio.Mobile.Sounds;

namespace Ixnovio.Mobile.AssetBundles.Sounds
{
	/// <summary>
	/// This scriptable object resides in the module and are never replaced.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObjects/Sounds/SoundsEffectsSO")]
	public class SoundsEffectsSO : ScriptableObject
	{
		/// <summary>
		/// The sounds effects.
		/// </summary>
		public SoundsEffects SoundsEffects;
	}
}
