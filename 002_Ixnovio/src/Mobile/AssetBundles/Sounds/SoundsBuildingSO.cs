/*
 * Unity asset that holds a SoundsBuilding, created from the editor's asset menu.
 */
using Ixnovio.Mobile.Sounds;
using UnityEngine;

namespace Ixnovio.Mobile.AssetBundles.Sounds
{
	[CreateAssetMenu(menuName = "ScriptableObjects/Sounds/SoundsBuildingSO")]
	class SoundsBuildingSO : ScriptableObject
	{
		public SoundsBuilding SoundsBuilding;

	}
}
