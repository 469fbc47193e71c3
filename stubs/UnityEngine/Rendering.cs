// Stand-in for Unity's rendering, audio and animation components: Camera, Renderer (MeshRenderer,
// SkinnedMeshRenderer), Material, Shader, TextMesh, Sprite, ParticleSystem, AudioSource, AudioClip, Animator,
// RenderSettings and RotationConstraint. Written from Unity's documented behaviour (Scripting API pages).
// Nothing is drawn or heard: the components keep the state that scripts set and read, Camera projects
// with a plain perspective projection over Screen.width x Screen.height, and Renderer.isVisible means
// "the object's position is inside Camera.main's view".
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    // ---------------------------------------------------------------- Camera
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        float aspectOverride = -1f;

        /// <summary>The first enabled Camera tagged "MainCamera" on an active object of the scene, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.SceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.Live) continue;
                    foreach (Component c in go.components)
                        if (c is Camera cam && !cam.destroyed && cam.enabled) return cam;
                }
                return null;
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        /// <summary>Width divided by height; setting it overrides the screen's ratio until ResetAspect.</summary>
        public float aspect
        {
            get { return aspectOverride > 0f ? aspectOverride : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { aspectOverride = value; }
        }

        float TanHalfFov { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>Pixels from the bottom left; z is the distance in world units in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewport(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        /// <summary>A ray from the near plane through the given pixel (z is ignored).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = pixelWidth > 0 ? position.x / pixelWidth * 2f - 1f : 0f;
            float ny = pixelHeight > 0 ? position.y / pixelHeight * 2f - 1f : 0f;
            float t = TanHalfFov;
            Vector3 local = new Vector3(nx * t * aspect, ny * t, 1f);
            Quaternion rot = transform.rotation;
            Vector3 origin = transform.position + rot * (local * nearClipPlane);
            return new Ray(origin, rot * local);
        }

        internal Vector3 WorldToViewport(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = local.z;
            float t = TanHalfFov;
            if (Mathf.Abs(z) < 1e-6f) z = z < 0f ? -1e-6f : 1e-6f;
            float nx = local.x / (z * t * aspect);
            float ny = local.y / (z * t);
            return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, local.z);
        }

        /// <summary>True when the point lies inside the view frustum.</summary>
        internal bool Sees(Vector3 position)
        {
            Vector3 v = WorldToViewport(position);
            return v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }
    }

    // ---------------------------------------------------------------- Renderers and materials
    public class Renderer : Component
    {
        bool enabledFlag = true;
        Material[] shared = new Material[0];
        bool instanced;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }

        /// <summary>The shared material (the asset); changing it changes every renderer that uses it.</summary>
        public Material sharedMaterial
        {
            get { return shared.Length > 0 ? shared[0] : null; }
            set
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = value;
                instanced = false;
            }
        }

        /// <summary>This renderer's own copy of its first material, made on first use, as in Unity.</summary>
        public Material material
        {
            get { Instance(); return shared[0]; }
            set { sharedMaterial = value; }
        }

        void Instance()
        {
            if (shared.Length == 0 || shared[0] == null)
            {
                // A renderer without a material: give it a blank default one (missing art is a blank placeholder).
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            }
            if (instanced) return;
            for (int i = 0; i < shared.Length; i++)
                if (shared[i] != null)
                {
                    var m = new Material(shared[i]);
                    m.name = shared[i].name + " (Instance)";
                    shared[i] = m;
                }
            instanced = true;
        }

        internal override void OnCloned(Component source)
        {
            shared = (Material[])((Renderer)source).shared.Clone();
            instanced = false;
        }

        /// <summary>True when the renderer is enabled, its object active, and its position inside Camera.main's view.</summary>
        public bool isVisible
        {
            get
            {
                if (!enabledFlag || gameObject == null || !gameObject.Live) return false;
                Camera cam = Camera.main;
                return cam != null && cam.Sees(transform.position);
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        Shader(string name) { this.name = name; }

        /// <summary>The shader of that name (always found: every shader name is available here).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader(name);
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
            colors["_Color"] = Color.white;
        }
        public Material(Material source)
        {
            if (Object.IsNull(source)) throw new ArgumentNullException(nameof(source));
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, float> kv in source.floats) floats[kv.Key] = kv.Value;
        }

        /// <summary>The main colour: the "_Color" property.</summary>
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { colors[name] = value; }
        /// <summary>The colour last set under that name (the main colour starts white); (0,0,0,0) if never set.</summary>
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(0f, 0f, 0f, 0f); }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    // ---------------------------------------------------------------- ParticleSystem
    public class ParticleSystem : Component
    {
        enum PlayState { Initial, Playing, Paused, Stopped }
        PlayState state = PlayState.Initial;
        internal MinMaxCurve startSizeValue = new MinMaxCurve(1f);

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant;
            public float constantMin;
            public float constantMax;
            public MinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; this.constant = constant; constantMin = 0f; constantMax = constant; }
        }

        /// <summary>The main module: a handle whose setters write through to its particle system, as in Unity.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startSize { get { return ps.startSizeValue; } set { ps.startSizeValue = value; } }
        }

        public MainModule main { get { return new MainModule(this); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { Each(withChildren, p => p.state = PlayState.Playing); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Each(withChildren, p => p.state = PlayState.Stopped); }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }
        internal override void OnCloned(Component source) { state = PlayState.Initial; }

        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            if (!withChildren) { act(this); return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
        }
    }

    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

    // ---------------------------------------------------------------- Audio
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        AudioClip() { }
        /// <summary>Makes a clip of lengthSamples / frequency seconds (the host's way to make sounds).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                length = frequency > 0 ? (float)lengthSamples / frequency : 0f,
            };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        bool playing;
        float playStart;
        float oneShotEnd = float.NegativeInfinity;

        float Rate { get { return Mathf.Abs(pitch) > 1e-6f ? Mathf.Abs(pitch) : 1e-6f; } }

        /// <summary>True while the clip started by Play (or any PlayOneShot sound) is still sounding.</summary>
        public bool isPlaying
        {
            get
            {
                if (gameObject == null || !isActiveAndEnabled) return false;
                if (Time.time < oneShotEnd - 1e-5f) return true;
                if (!playing || Object.IsNull(clip)) return false;
                if (loop) return true;
                return Time.time - playStart < clip.length / Rate - 1e-5f;
            }
        }

        public void Play()
        {
            if (!CanPlay()) return;
            if (Object.IsNull(clip)) return;
            playing = true;
            playStart = Time.time;
            StandIn.Sounds.Record(this, clip, false);
        }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (Object.IsNull(clip)) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!CanPlay()) return;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length / Rate);
            StandIn.Sounds.Record(this, clip, true);
        }
        public void Stop() { playing = false; oneShotEnd = float.NegativeInfinity; }
        internal override void OnCloned(Component source) { Stop(); }

        bool CanPlay()
        {
            if (gameObject != null && isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }
    }

    // ---------------------------------------------------------------- Animator
    public struct AnimatorStateInfo
    {
        readonly string state;
        readonly string layerName;
        readonly float normalized;
        readonly float speedValue;

        internal AnimatorStateInfo(string state, string layerName, float normalizedTime, float speed)
        {
            this.state = state ?? "";
            this.layerName = layerName;
            normalized = normalizedTime;
            speedValue = speed;
        }

        /// <summary>True for the state's name or its full path "Layer.name" (layer 0 is "Base Layer"; the other
        /// layers' names come from a controller that the stand-in lacks, so any layer name is taken there).</summary>
        public bool IsName(string name)
        {
            if (string.IsNullOrEmpty(name) || state.Length == 0) return false;
            if (name == state) return true;
            if (layerName != null) return name == layerName + "." + state;
            return name.EndsWith("." + state, StringComparison.Ordinal);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The stand-in has no clips: every state lasts this many seconds.</summary>
        internal const float StateLength = 1f;

        class LayerState { public string name = ""; public float baseNorm; public float baseTime; }
        readonly Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        float speedValue = 1f;

        public float playbackTime;

        public float speed
        {
            get { return speedValue; }
            set { Rebase(); speedValue = value; }
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        /// <summary>Switches the layer (-1: the base layer) to the state, at normalizedTime if given.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            LayerState ls = Layer(layer);
            string shortName = stateName ?? "";
            int dot = shortName.LastIndexOf('.');
            if (dot >= 0) shortName = shortName.Substring(dot + 1);
            bool same = ls.name == shortName;
            float now = CurrentNorm(ls);
            ls.name = shortName;
            ls.baseTime = Time.time;
            if (!float.IsNegativeInfinity(normalizedTime)) ls.baseNorm = normalizedTime;
            else ls.baseNorm = same ? now : 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState ls = Layer(layerIndex);
            return new AnimatorStateInfo(ls.name, layerIndex == 0 ? "Base Layer" : null, CurrentNorm(ls), speedValue);
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

        LayerState Layer(int index)
        {
            if (!layers.TryGetValue(index, out LayerState ls)) layers[index] = ls = new LayerState { baseTime = Time.time };
            return ls;
        }
        bool Running { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        float CurrentNorm(LayerState ls)
        {
            return ls.baseNorm + (Running ? (Time.time - ls.baseTime) * speedValue / StateLength : 0f);
        }
        void Rebase()
        {
            foreach (LayerState ls in layers.Values) { ls.baseNorm = CurrentNorm(ls); ls.baseTime = Time.time; }
        }
        internal override void OnEnabledChanged()
        {
            // Time stands still while the animator is disabled.
            bool wasEnabled = !enabled;
            foreach (LayerState ls in layers.Values)
            {
                if (wasEnabled && gameObject != null && gameObject.activeInHierarchy) ls.baseNorm += (Time.time - ls.baseTime) * speedValue / StateLength;
                ls.baseTime = Time.time;
            }
        }
    }

    // ---------------------------------------------------------------- RenderSettings, RotationConstraint
    public static class RenderSettings
    {
        public static float ambientIntensity { get; set; } = 1f;
        static RenderSettings() { Host.OnReset += () => { ambientIntensity = 1f; }; }
    }

    // Unity declares RotationConstraint in UnityEngine.Animations; src/ (carSetup.cs) names it with only
    // `using UnityEngine;`, so the stand-in lives in UnityEngine for src/ to build unchanged.
    /// <summary>A constraint that src/ only switches on and off; it keeps its state and moves nothing.</summary>
    public class RotationConstraint : Behaviour
    {
    }
}

namespace StandIn
{
    /// <summary>Every sound that an AudioSource started since the last reset (nothing is heard).</summary>
    public static class Sounds
    {
        public struct Played
        {
            public UnityEngine.AudioSource source;
            public UnityEngine.AudioClip clip;
            public bool oneShot;
            public float time;
        }
        public static readonly List<Played> Log = new List<Played>();
        static Sounds() { Host.OnReset += () => Log.Clear(); }
        internal static void Record(UnityEngine.AudioSource s, UnityEngine.AudioClip c, bool oneShot)
        {
            Log.Add(new Played { source = s, clip = c, oneShot = oneShot, time = UnityEngine.Time.time });
            if (Log.Count > 5000) Log.RemoveAt(0);
        }
    }
}
