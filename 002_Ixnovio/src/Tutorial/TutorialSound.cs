using Newtonsoft.Json;
using Ixnovio.Tutorial.Serialization;

namespace Ixnovio.Tutorial
{
    /// <summary>
    /// An audio clip named in a bundle. The GUID identifies this type in saved JSON and must stay
    /// unique and unchanged.
    /// </summary>
    [TutorialSerializerType("68682feb-2791-4f91-80ba-c527e6c8364e")]
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialSound
    {
        [JsonProperty]
        public AssetBundleType AssetBundleToUse { get; set; }

        [JsonProperty]
        public string SoundName { get; set; }
    }
}
