/*
 * Options asset, created from the editor asset menu, that holds the fallback background sprite
 * used by the loading screen adapter.
 */
using UnityEngine;
using UnityWeld.Binding;

namespace Ixnovio.Mobile.Modules.Main
{
    [CreateAssetMenu(menuName = "Ixnovio/Adapter options/LoadingScreenArtType to Background Image adapter options")]
    public class LoadingScreenArtEnumToBackgroundImageOptions : AdapterOptions
    {
        [Tooltip("The sprite used when no other background images are found")]
        public Sprite DefaultBackground;
    }
}
