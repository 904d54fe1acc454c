/*
 * Identifies an image by name together with the asset bundle it belongs to, serialized as opt-in
 * JSON.
 */
using Newtonsoft.Json;
using Ixnovio.Tutorial.Serialization;

namespace Ixnovio.Tutorial
{
    [TutorialSerializerType("4144d371-40a0-49f2-a733-5c7ecb86a846")]
    [JsonObject(MemberSerialization.OptIn)]
    public class TutorialImage
    {
        [JsonProperty]
        public AssetBundleType AssetBundleToUse { get; set; }

        [JsonProperty]
        public string ImageName { get; set; }
    }
}
