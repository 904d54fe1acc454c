// Stand-in for the Unity engine (UnityEngine): the built-in components as plain holders of what
// is set on them (renderers, particles, animator, audio, light, canvas), a simple camera model,
// box colliders with ray casts against their bounds; UnityEngine.Audio and .Rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }

    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static float fogDensity { get; set; } = 0.01f;
        public static Material skybox { get; set; }
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }

    public sealed class Light : Behaviour
    {
    }

    public sealed class Canvas : Behaviour
    {
    }

    /// <summary>
    /// A pinhole (or orthographic) camera looking down its +z, with the screen as its pixel rect.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);

        /// <summary>The first enabled, active camera tagged "MainCamera", else the first such camera.</summary>
        public static Camera main
        {
            get
            {
                List<Camera> cams = Hierarchy.Roots.ToList().SelectMany(r => r.Descendants(false))
                    .SelectMany(g => g.Live().OfType<Camera>()).Where(c => c.enabled).ToList();
                return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        private float Aspect => pixelHeight == 0 ? 1f : pixelWidth / (float)pixelHeight;
        private float TanHalfFov => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

        /// <summary>x, y in 0..1 across the view; z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (orthographic)
            {
                return new Vector3(0.5f + l.x / (2f * orthographicSize * Aspect), 0.5f + l.y / (2f * orthographicSize), l.z);
            }
            return new Vector3(0.5f + l.x / (2f * l.z * TanHalfFov * Aspect), 0.5f + l.y / (2f * l.z * TanHalfFov), l.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        /// <summary>A ray from the near plane through the pixel.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float vx = pos.x / pixelWidth - 0.5f, vy = pos.y / pixelHeight - 0.5f;
            Quaternion r = transform.rotation;
            if (orthographic)
            {
                var offset = new Vector3(vx * 2f * orthographicSize * Aspect, vy * 2f * orthographicSize, nearClipPlane);
                return new Ray(transform.position + r * offset, r * Vector3.forward);
            }
            var dir = new Vector3(vx * 2f * TanHalfFov * Aspect, vy * 2f * TanHalfFov, 1f);
            return new Ray(transform.position + r * (dir * nearClipPlane), r * dir);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

        /// <summary>No cameras render here: visible while enabled on an active object.</summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;

        /// <summary>World-space box.</summary>
        public Bounds bounds => WorldBounds(transform, LocalBounds);

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>The axis-aligned box around the eight corners of a local box, in world space.</summary>
        internal static Bounds WorldBounds(Transform t, Bounds local)
        {
            // The box's centre moved, grown by its three half-axes moved: the same box as its
            // eight corners moved, for half the transforms (rays test every collider).
            Vector3 e = local.extents;
            Vector3 x = t.TransformVector(new Vector3(e.x, 0f, 0f)), y = t.TransformVector(new Vector3(0f, e.y, 0f)), z = t.TransformVector(new Vector3(0f, 0f, e.z));
            var half = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
            return new Bounds(t.TransformPoint(local.center), half * 2f);
        }
    }

    public sealed class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds => GetComponent<MeshFilter>()?.mesh?.bounds ?? base.LocalBounds;
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; }
        public Transform rootBone { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public bool skinnedMotionVectors { get; set; }

        internal override Bounds LocalBounds => localBounds;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public enum ParticleSystemSimulationSpace
    {
        Local = 0,
        World = 1,
        Custom = 2
    }

    /// <summary>Simulates nothing; the modules read and write the settings held here.</summary>
    public sealed class ParticleSystem : Component
    {
        private bool _playing;
        private float _duration = 5f;
        private ParticleSystemSimulationSpace _simulationSpace;
        private Transform _customSimulationSpace;
        private MinMaxCurve _startSize = new MinMaxCurve(1f);
        private MinMaxCurve _rateOverTime = new MinMaxCurve(10f);
        private bool _emissionEnabled = true;
        private Vector3 _shapeScale = Vector3.one;
        private Transform[] _collisionPlanes = new Transform[6];

        public bool isPlaying => _playing;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public CollisionModule collision => new CollisionModule(this);

        public void Play() => _playing = true;
        public void Stop() => _playing = false;
        public void Pause() => _playing = false;

        public void Clear()
        {
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                constantMin = constantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }

            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            private readonly ParticleSystem _ps;

            internal MainModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public float duration { get => _ps._duration; set => _ps._duration = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => _ps._simulationSpace; set => _ps._simulationSpace = value; }
            public Transform customSimulationSpace { get => _ps._customSimulationSpace; set => _ps._customSimulationSpace = value; }
            public MinMaxCurve startSize { get => _ps._startSize; set => _ps._startSize = value; }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem _ps;

            internal EmissionModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public bool enabled { get => _ps._emissionEnabled; set => _ps._emissionEnabled = value; }
            public MinMaxCurve rateOverTime { get => _ps._rateOverTime; set => _ps._rateOverTime = value; }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _ps;

            internal ShapeModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public Vector3 scale { get => _ps._shapeScale; set => _ps._shapeScale = value; }
        }

        public struct CollisionModule
        {
            private readonly ParticleSystem _ps;

            internal CollisionModule(ParticleSystem ps)
            {
                _ps = ps;
            }

            public void SetPlane(int index, Transform transform) => _ps._collisionPlanes[index] = transform;
        }
    }

    public struct AnimatorStateInfo
    {
        public float length => 0f;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip => null;
    }

    /// <summary>Plays nothing; records the parameters and states set on it.</summary>
    public sealed class Animator : Behaviour
    {
        private Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        /// <summary>Triggers (true while set), bools and floats as last set (ours, for the host).</summary>
        public IReadOnlyDictionary<string, object> RecordedParameters => _parameters;

        /// <summary>The state last passed to Play (ours, for the host).</summary>
        public string PlayedState { get; private set; }

        public void SetTrigger(string name) => _parameters[name] = true;
        public void ResetTrigger(string name) => _parameters[name] = false;
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public void Play(string stateName) => PlayedState = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => PlayedState = stateName;

        public void Rebind()
        {
        }

        public bool IsInTransition(int layerIndex) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        public T[] GetBehaviours<T>() where T : StateMachineBehaviour => new T[0];

        internal override void OnCloned() => _parameters = new Dictionary<string, object>();
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public static class AudioSettings
    {
        /// <summary>Seconds of unscaled game time.</summary>
        public static double dspTime => Time.unscaledTime;
    }

    /// <summary>Plays no sound; Play sets isPlaying.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void SetScheduledEndTime(double time)
        {
        }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point)
        {
            this.collider = collider;
            this.point = point;
        }

        public Collider collider { get; }
        public Vector3 point { get; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>World-space box.</summary>
        public Bounds bounds => Renderer.WorldBounds(transform, LocalBounds);

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>The nearest point of the bounds.</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            Bounds b = bounds;
            return Vector3.Min(Vector3.Max(position, b.min), b.max);
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds => new Bounds(center, size);
    }

    /// <summary>Rays hit the bounds of enabled colliders on active scene objects.</summary>
    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            float best = maxDistance;
            foreach (GameObject go in Hierarchy.Roots.ToList().SelectMany(r => r.Descendants(false)))
            {
                if ((layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Component component in go.components)
                {
                    if (component is Collider c && !c.destroyed && c.enabled && c.bounds.IntersectRay(ray, out float d) && d <= best)
                    {
                        best = d;
                        hitInfo = new RaycastHit(c, ray.GetPoint(d));
                        hit = true;
                    }
                }
            }
            return hit;
        }
    }
}

namespace UnityEngine.Audio
{
    public sealed class AudioMixerGroup : Object
    {
    }

    /// <summary>Groups are made on first request by name; SetFloat records the value.</summary>
    public sealed class AudioMixer : Object
    {
        private Dictionary<string, AudioMixerGroup> _groups = new Dictionary<string, AudioMixerGroup>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!_groups.TryGetValue(subPath, out AudioMixerGroup g))
            {
                _groups[subPath] = g = new AudioMixerGroup { name = subPath };
            }
            return new[] { g };
        }

        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        internal override void OnCloned()
        {
            _groups = new Dictionary<string, AudioMixerGroup>(_groups);
            _floats = new Dictionary<string, float>(_floats);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }

    public enum LightProbeUsage
    {
        Off = 0,
        BlendProbes = 1
    }

    public enum ReflectionProbeUsage
    {
        Off = 0,
        BlendProbes = 1
    }
}
