// Stand-in for the Unity engine (UnityEngine): asset bundles handing out blank assets by name,
// the async requests (done at once), Resources, the asset types as plain holders, and
// UnityEngine.SceneManagement (a scene is built in code by EngineHost.SceneLoader).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Operations complete at once: isDone is true and progress 1 when handed out.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
        public float progress => 1f;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object assetField;

        public Object asset => assetField;
    }

    public class AssetBundleRequest : ResourceRequest
    {
        internal Object[] allAssetsField;

        public Object[] allAssets => allAssetsField;
    }

    /// <summary>
    /// A bundle of blank assets. Any asset name gives a blank asset of the asked type (a GameObject
    /// is a blank prefab, see EngineHost.NewAsset; a component type gives a blank prefab carrying
    /// it; a ScriptableObject a fresh instance), named after the asset and the same object on each
    /// load, unless EngineHost.AssetProvider supplies one. A TextAsset's text is the text the bundle
    /// holds under that name, else empty.
    /// Bundle bytes (LoadFromMemory) are UTF-8 JSON: {"name": "ui", "assets": {"assetName": "text", ...}}.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> _texts;
        private readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();
        private readonly Dictionary<string, Object[]> _subAssets = new Dictionary<string, Object[]>();

        private AssetBundle(string name, IDictionary<string, byte[]> texts)
        {
            this.name = name ?? "";
            _texts = texts == null ? new Dictionary<string, byte[]>() : new Dictionary<string, byte[]>(texts);
        }

        /// <summary>A bundle holding the given named texts (ours, for the host and tests).</summary>
        public static AssetBundle CreateBlank(string name, IDictionary<string, byte[]> texts = null) => new AssetBundle(name, texts);

        /// <summary>Reads the JSON container above; null (and an error logged) if the bytes are not one.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(binary))
                {
                    JsonElement root = doc.RootElement;
                    string bundleName = root.TryGetProperty("name", out JsonElement n) ? n.GetString() : "";
                    var texts = new Dictionary<string, byte[]>();
                    if (root.TryGetProperty("assets", out JsonElement assets))
                    {
                        foreach (JsonProperty p in assets.EnumerateObject())
                        {
                            texts[p.Name] = Encoding.UTF8.GetBytes(p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
                        }
                    }
                    return new AssetBundle(bundleName, texts);
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is ArgumentException)
            {
                Debug.LogError($"Failed to read data for the AssetBundle: {e.Message}");
                return null;
            }
        }

        /// <summary>Lower-case names of the assets the bundle holds texts for.</summary>
        public string[] GetAllAssetNames() => _texts.Keys.Select(k => k.ToLowerInvariant()).ToArray();

        public AssetBundleRequest LoadAssetAsync<T>(string name) => Request(Load(name, typeof(T)));

        /// <summary>Untyped: a TextAsset if the bundle holds text of that name, else a blank prefab.</summary>
        public AssetBundleRequest LoadAssetAsync(string name) => Request(Load(name, typeof(Object)));

        public AssetBundleRequest LoadAssetWithSubAssetsAsync<T>(string name) => WithSubAssets(name, typeof(T));

        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name) => WithSubAssets(name, typeof(Sprite));

        public AssetBundleRequest LoadAllAssetsAsync<T>()
        {
            Object[] all = _texts.Keys.Select(k => Load(k, typeof(T))).ToArray();
            return new AssetBundleRequest { assetField = all.FirstOrDefault(), allAssetsField = all };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object o in _loaded.Values)
                {
                    EngineHost.DestroyNow(o);
                }
            }
            _loaded.Clear();
            destroyed = true;
        }

        private static AssetBundleRequest Request(Object asset) => new AssetBundleRequest { assetField = asset, allAssetsField = new[] { asset } };

        /// <summary>The asset with the sub-assets EngineHost.SubAssetProvider gives (the same ones on each load), else alone.</summary>
        private AssetBundleRequest WithSubAssets(string assetName, Type type)
        {
            Object asset = Load(assetName, type);
            if (!_subAssets.TryGetValue(assetName, out Object[] subAssets))
            {
                subAssets = _subAssets[assetName] = EngineHost.SubAssetProvider?.Invoke(this, assetName);
            }
            return subAssets == null ? Request(asset) : new AssetBundleRequest { assetField = asset, allAssetsField = subAssets };
        }

        private Object Load(string assetName, Type type)
        {
            if (type == typeof(Object))
            {
                type = _texts.ContainsKey(assetName) ? typeof(TextAsset) : typeof(GameObject);
            }
            if (_loaded.TryGetValue((assetName, type), out Object cached) && cached)
            {
                return cached;
            }
            Object asset = EngineHost.AssetProvider?.Invoke(this, assetName, type) ?? Blank(assetName, type);
            _loaded[(assetName, type)] = asset;
            return asset;
        }

        private Object Blank(string assetName, Type type)
        {
            if (type == typeof(GameObject))
            {
                return EngineHost.NewAsset(assetName);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                return EngineHost.NewAsset(assetName).AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = assetName;
                return so;
            }
            if (type == typeof(TextAsset))
            {
                return new TextAsset(_texts.TryGetValue(assetName, out byte[] b) ? b : new byte[0]) { name = assetName };
            }
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                return new Texture2D(1, 1) { name = assetName };
            }
            if (type == typeof(Sprite))
            {
                var texture = new Texture2D(1, 1) { name = assetName };
                return Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 100f, assetName);
            }
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = assetName;
            return blank;
        }
    }

    public static class Resources
    {
        /// <summary>The live scene objects (active or not) and their components of that type.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type) =>
            Hierarchy.AllObjects()
                .SelectMany(g => new Object[] { g }.Concat(g.Live()))
                .Where(type.IsInstanceOfType)
                .ToArray();
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this(new byte[0])
        {
        }

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? ""))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text => Encoding.UTF8.GetString(_bytes);
        public byte[] bytes => (byte[])_bytes.Clone();
        public override string ToString() => text;
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGBA4444 = 13,
        RGBAHalf = 17
    }

    public class Texture : Object
    {
        internal int widthField = 1;
        internal int heightField = 1;

        /// <summary>The size is fixed at creation: setting it throws, as for the engine's imported textures.</summary>
        public int width { get => widthField; set => throw new NotSupportedException("Texture width is read-only"); }
        public int height { get => heightField; set => throw new NotSupportedException("Texture height is read-only"); }
    }

    /// <summary>Keeps the size; pixels are not stored.</summary>
    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            widthField = width;
            heightField = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        internal Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, "");

        internal static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, string name) =>
            new Sprite { texture = texture, textureRect = rect, pivot = pivot, name = name };
    }

    /// <summary>Records the properties set on it.</summary>
    public class Material : Object
    {
        private Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Vector2 mainTextureOffset { get; set; }

        public void SetColor(string name, Color value) => _properties[name] = value;
        public void SetVector(string name, Vector4 value) => _properties[name] = value;

        internal override void OnCloned() => _properties = new Dictionary<string, object>(_properties);
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects() => Hierarchy.Roots.Where(g => !g.destroyed).ToArray();
    }

    public static class SceneManager
    {
        internal static string ActiveSceneName = "Main";

        public static Scene GetActiveScene() => new Scene { name = ActiveSceneName };

        /// <summary>
        /// Single: destroys the scene's objects, then EngineHost.SceneLoader builds the named one.
        /// Asked for during a frame, it happens at the end of that frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineHost.RequestSceneLoad(sceneName, mode);

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
    }
}
