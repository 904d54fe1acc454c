using Ixnovio.Mobile.Sounds;
using UnityEngine;

namespace Ixnovio.Mobile.AssetBundles.Sounds
{
	/// <summary>
	/// This scriptable object resides in the module and are never replaced.
	/// </summary>
	[CreateAssetMenu(menuName = "ScriptableObjects/Sounds/SoundsMusicSO")]
	public class SoundsMusicSO : ScriptableObject
	{
		/// <summary>
		/// The music sounds.
		/// </summary>
		public SoundsMusic SoundsMusic;
	}
}
