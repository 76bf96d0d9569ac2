// Stand-in for the parts of UnityEngine that draw, sound or animate: renderers, materials, shaders,
// textures, meshes (vertices and bounds kept: lanes are read from them), fonts, text meshes, particles,
// audio, Animation and Animator (what they are told is kept and reported back plainly), lights,
// RenderSettings, LightmapSettings, Resources, GUI (a text field returns what the host typed) and Gizmos.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return name.GetHashCode(); }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; }
        public int renderQueue { get; set; }
        public Material() { shader = new Shader(); }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source._props) _props[kv.Key] = kv.Value; }
        public void SetColor(string name, Color c) { _props[name] = c; }
        public Color GetColor(string name) { object v; return _props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
        public void SetFloat(string name, float f) { _props[name] = f; }
        public float GetFloat(string name) { object v; return _props.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetVector(string name, Vector4 v) { _props[name] = v; }
        public Vector4 GetVector(string name) { object v; return _props.TryGetValue(name, out v) && v is Vector4 ? (Vector4)v : Vector4.zero; }
        public void SetTexture(string name, Texture t) { _props[name] = t; }
        public Texture GetTexture(string name) { object v; return _props.TryGetValue(name, out v) ? v as Texture : null; }
        public bool HasProperty(string name) { return true; }
        public void SetTextureOffset(string name, Vector2 o) { _props[name + "_ST_offset"] = o; }
        public void SetTextureScale(string name, Vector2 s) { _props[name + "_ST_scale"] = s; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) { return Color.clear; }
        public void Apply() { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public void ReadPixels(Rect source, int x, int y) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
        public bool Create() { return true; }
        public void Release() { }
        public bool IsCreated() { return true; }
        public int antiAliasing { get; set; }
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Vector3[] normals = new Vector3[0];
        public Color[] colors = new Color[0];
        public int[] triangles = new int[0];
        /// <summary>A fresh copy on each read, as Unity gives.</summary>
        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public int vertexCount { get { return _vertices.Length; } }
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals() { }
        public void Clear() { _vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        public void MarkDynamic() { }
    }

    public class MeshFilter : Component
    {
        Mesh _mesh;
        public Mesh sharedMesh;
        /// <summary>The first read gives this filter its own copy of the shared mesh.</summary>
        public Mesh mesh
        {
            get
            {
                if (_mesh == null && sharedMesh != null)
                {
                    _mesh = new Mesh { name = sharedMesh.name + " Instance", uv = sharedMesh.uv, triangles = sharedMesh.triangles };
                    _mesh.vertices = sharedMesh.vertices;
                }
                return _mesh ?? (_mesh = sharedMesh = new Mesh());
            }
            set { _mesh = value; sharedMesh = value; }
        }
    }

    public class Renderer : Component
    {
        Material[] _materials = { new Material() };
        public bool enabled = true;
        public bool castShadows, receiveShadows;
        public int lightmapIndex = -1;
        public Vector4 lightmapTilingOffset;
        public int sortingOrder;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public Material material { get { return _materials.Length > 0 ? _materials[0] : null; } set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return _materials; } set { _materials = value; } }
        public Material[] sharedMaterials { get { return _materials; } set { _materials = value; } }
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                b.Encapsulate(transform.TransformPoint(local.min));
                b.Encapsulate(transform.TransformPoint(local.max));
                return b;
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; public Transform[] bones = new Transform[0]; }
    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 p) { }
        public void SetVertexCount(int count) { }
        public void SetWidth(float a, float b) { }
        public void SetColors(Color a, Color b) { }
    }
    public class TrailRenderer : Renderer { public float time; }

    public class Font : Object { public Material material; }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public float characterSize = 1f;
        public Color color = Color.white;
        public TextAnchor anchor;
        public TextAlignment alignment;
    }

    public enum LightType { Spot, Directional, Point }
    public class Light : Behaviour { public Color color = Color.white; public float intensity = 1f; public float range = 10f; public LightType type; }

    // ---- animation ----
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }

    public class AnimationClip : Object
    {
        public float length = 1f;
        public float frameRate = 30f;
        public WrapMode wrapMode;
        public bool legacy = true;
        public void AddEvent(AnimationEvent e) { }
    }
    public class AnimationEvent { public float time; public string functionName; }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float time;
        public float weight;
        public bool enabled;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
        public static implicit operator bool(AnimationState s) { return s != null; }
        public float normalizedSpeed { get { return length > 0 ? speed / length : 0f; } set { speed = value * length; } }
    }

    /// <summary>Legacy Animation: clips by name; a played clip counts as playing until its length has passed.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        string _playing;
        float _startedAt;
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public bool animatePhysics;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (_states.TryGetValue(name, out s)) return s;
                return clip != null && clip.name == name ? State(clip) : null;
            }
        }
        AnimationState State(AnimationClip c)
        {
            AnimationState s;
            if (!_states.TryGetValue(c.name, out s)) _states[c.name] = s = new AnimationState { clip = c, name = c.name };
            return s;
        }
        public void AddClip(AnimationClip c, string name) { _states[name] = new AnimationState { clip = c, name = name }; }
        public void RemoveClip(string name) { _states.Remove(name); }
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
        public int GetClipCount() { return _states.Count; }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
        public bool Play(string name, PlayMode mode)
        {
            AnimationState s = this[name];
            if (s == null) { _playing = null; return false; }
            s.enabled = true;
            s.time = 0f;
            _playing = name;
            _startedAt = Time.time;
            return true;
        }
        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name); }
        public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
        public AnimationState PlayQueued(string name, QueueMode mode) { return PlayQueued(name); }
        public void Blend(string name, float weight = 1f, float fadeLength = 0.3f) { }
        public void Stop() { _playing = null; foreach (AnimationState s in _states.Values) s.enabled = false; }
        public void Stop(string name) { if (_playing == name) _playing = null; }
        public void Rewind() { foreach (AnimationState s in _states.Values) s.time = 0f; _startedAt = Time.time; }
        public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
        public void Sample() { }
        public bool isPlaying { get { return _playing != null && IsPlaying(_playing); } }
        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            if (_playing != name || s == null) return false;
            WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever
                || (Time.time - _startedAt) * Mathf.Abs(s.speed) < s.length;
        }
        public IEnumerator GetEnumerator() { return _states.Values.ToList().GetEnumerator(); }
    }

    /// <summary>
    /// The animator controller asset, as plain data the scene gives: states (with their tag, length,
    /// exit state and animation events) and the transitions their parameters take.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public class State
        {
            public string Name;
            public string Tag = "";
            public float Length = 1f;
            public bool Loop;
            /// <summary>Where a state that does not loop goes once played through (null: it stays).</summary>
            public string Exit;
            public List<Event> Events = new List<Event>();
        }
        /// <summary>An animation event: at Time into the state, Function(Parameter) is sent to the object.</summary>
        public class Event { public float Time; public string Function; public int Parameter; }
        /// <summary>From a state (null: any state) to another, when Bool is BoolValue or Int equals IntValue.</summary>
        public class Transition { public string From; public string To; public string Bool; public bool BoolValue = true; public string Int; public int IntValue; public float Duration = 0.1f; }

        public List<State> States = new List<State>();
        public List<Transition> Transitions = new List<Transition>();
        public string DefaultState;
        internal State Find(string name) { return States.FirstOrDefault(s => s.Name == name); }
    }
    public class Avatar : Object { }

    public struct AnimatorStateInfo
    {
        internal string _name, _tag;
        internal float _normalizedTime, _length;
        public int nameHash { get { return Animator.StringToHash("Base Layer." + _name); } }
        public int tagHash { get { return Animator.StringToHash(_tag ?? ""); } }
        public float normalizedTime { get { return _normalizedTime; } }
        public float length { get { return _length; } }
        public bool loop { get { return false; } }
        public bool IsName(string name) { return _name != null && (name == _name || name == "Base Layer." + _name); }
        public bool IsTag(string tag) { return _tag == tag; }
    }

    /// <summary>
    /// Parameters are kept. With a controller it runs the controller's states: the transitions
    /// whose parameter holds, exit once a state is played through, animation events sent on time.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> _params = new Dictionary<int, object>();
        RuntimeAnimatorController.State _state, _next;
        float _stateTime, _transitionTime;
        RuntimeAnimatorController.Transition _transition;
        public RuntimeAnimatorController runtimeAnimatorController;
        public Avatar avatar;
        public bool applyRootMotion;
        public float speed = 1f;
        public int layerCount { get { return 1; } }
        public bool isHuman { get { return false; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }
        public void SetBool(string name, bool v) { _params[StringToHash(name)] = v; }
        public void SetBool(int id, bool v) { _params[id] = v; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { object v; return _params.TryGetValue(id, out v) && v is bool && (bool)v; }
        public void SetFloat(string name, float v) { _params[StringToHash(name)] = v; }
        public void SetFloat(int id, float v) { _params[id] = v; }
        public void SetFloat(string name, float v, float damp, float dt) { SetFloat(name, v); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { object v; return _params.TryGetValue(id, out v) && v is float ? (float)v : 0f; }
        public void SetInteger(string name, int v) { _params[StringToHash(name)] = v; }
        public void SetInteger(int id, int v) { _params[id] = v; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { object v; return _params.TryGetValue(id, out v) && v is int ? (int)v : 0; }
        public void SetTrigger(string name) { _params[StringToHash(name)] = true; }
        public void SetTrigger(int id) { _params[id] = true; }
        public void ResetTrigger(string name) { _params.Remove(StringToHash(name)); }
        public void SetLayerWeight(int layer, float w) { }
        public float GetLayerWeight(int layer) { return 1f; }
        public void Play(string state, int layer = -1, float normalizedTime = 0f)
        {
            RuntimeAnimatorController.State s = runtimeAnimatorController != null ? runtimeAnimatorController.Find(LastPart(state)) : null;
            if (s != null) Enter(s);
        }
        public void CrossFade(string state, float duration, int layer = -1, float normalizedTime = 0f) { Play(state, layer, normalizedTime); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return Info(Current, _stateTime); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return _next != null ? Info(_next, 0f) : new AnimatorStateInfo(); }
        public bool IsInTransition(int layer) { return _next != null; }
        public void Rebind() { _state = null; _next = null; }
        public void Update(float dt) { Step(dt); }

        RuntimeAnimatorController.State Current
        {
            get
            {
                if (_state == null && runtimeAnimatorController != null) _state = runtimeAnimatorController.Find(runtimeAnimatorController.DefaultState);
                return _state;
            }
        }
        static AnimatorStateInfo Info(RuntimeAnimatorController.State s, float time)
        {
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo { _name = s.Name, _tag = s.Tag, _length = s.Length, _normalizedTime = s.Length > 0f ? time / s.Length : 0f };
        }
        void Enter(RuntimeAnimatorController.State s) { _state = s; _next = null; _stateTime = 0f; }

        /// <summary>One frame of the state machine; the engine runs it after the scripts' Update.</summary>
        internal void Step(float dt)
        {
            RuntimeAnimatorController.State current = Current;
            if (current == null) return;
            dt *= speed;
            if (_next != null)
            {
                // The state being entered plays during the cross-fade, its events with it.
                RuntimeAnimatorController.State next = _next;
                float from = _transitionTime;
                _transitionTime += dt;
                Fire(next, from, _transitionTime, () => _next == next);
                if (_next == next && _transitionTime >= _transition.Duration) { Enter(next); _stateTime = _transitionTime; }
                return;
            }
            float before = _stateTime;
            _stateTime += dt;
            Fire(current, before, _stateTime, () => _state == current && _next == null);
            if (_state != current) return;
            foreach (RuntimeAnimatorController.Transition t in runtimeAnimatorController.Transitions)
            {
                if ((t.From != null && t.From != current.Name) || t.To == current.Name) continue;
                bool holds = t.Bool != null ? GetBool(t.Bool) == t.BoolValue : t.Int != null && GetInteger(t.Int) == t.IntValue;
                if (holds) { Begin(t); return; }
            }
            if (current.Loop) { if (current.Length > 0f && _stateTime >= current.Length) _stateTime -= current.Length; }
            else if (current.Exit != null && _stateTime >= current.Length)
                Begin(new RuntimeAnimatorController.Transition { From = current.Name, To = current.Exit });
        }
        void Fire(RuntimeAnimatorController.State s, float from, float to, Func<bool> playing)
        {
            foreach (RuntimeAnimatorController.Event e in s.Events.ToArray())
                if (e.Time >= from && e.Time < to && playing())
                    gameObject.SendMessage(e.Function, e.Parameter, SendMessageOptions.DontRequireReceiver);
        }
        void Begin(RuntimeAnimatorController.Transition t)
        {
            _next = runtimeAnimatorController.Find(t.To);
            if (_next == null) return;
            _transition = t;
            _transitionTime = 0f;
        }
        static string LastPart(string n) { int i = n.LastIndexOf('.'); return i < 0 ? n : n.Substring(i + 1); }
    }

    // ---- audio ----
    public class AudioClip : Object { public float length = 1f; public int samples; public int frequency = 44100; }
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    /// <summary>Keeps what it is told; a played clip counts as playing until its length has passed.</summary>
    public class AudioSource : Behaviour
    {
        float _startedAt = -1f;
        bool _paused;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float panLevel = 1f;
        public float minDistance = 1f, maxDistance = 500f;
        public AudioRolloffMode rolloffMode;
        public int priority = 128;
        public bool ignoreListenerVolume;
        public bool ignoreListenerPause;
        public bool isPlaying
        {
            get { return _startedAt >= 0f && !_paused && (loop || clip == null || Time.realtimeSinceStartup - _startedAt < clip.length); }
        }
        public float time { get { return _startedAt >= 0f ? Time.realtimeSinceStartup - _startedAt : 0f; } set { } }
        public void Play() { _startedAt = Time.realtimeSinceStartup; _paused = false; }
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
        public void Stop() { _startedAt = -1f; _paused = false; }
        public void Pause() { _paused = true; }
        public void UnPause() { _paused = false; }
        public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }
    }
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    // ---- particles ----
    public class ParticleSystem : Component
    {
        Particle[] _particles = new Particle[0];
        bool _playing;
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float lifetime { get; set; }
            public float startLifetime { get; set; }
            public float size { get; set; }
            public float rotation { get; set; }
            public Color32 color { get; set; }
            public uint randomSeed { get; set; }
        }
        public int maxParticles = 1000;
        public bool loop = true;
        public bool playOnAwake = true;
        public float duration = 5f;
        public float startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation;
        public Color startColor = Color.white;
        public float playbackSpeed = 1f;
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public float gravityModifier;
        public ParticleSystemSimulationSpace simulationSpace;
        public int particleCount { get { return _particles.Length; } }
        public bool isPlaying { get { return _playing; } }
        public bool isStopped { get { return !_playing; } }
        public bool isPaused { get; private set; }
        public float time { get; set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { _playing = true; isPaused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { _playing = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { isPaused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { _particles = new Particle[0]; }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return _playing || _particles.Length > 0; }
        public void Simulate(float t) { }
        public void Emit(int count)
        {
            List<Particle> list = _particles.ToList();
            for (int i = 0; i < count && list.Count < maxParticles; i++)
                list.Add(new Particle { position = transform.position, lifetime = startLifetime, startLifetime = startLifetime, size = startSize, color = startColor });
            _particles = list.ToArray();
        }
        public int GetParticles(Particle[] particles)
        {
            int n = Mathf.Min(particles.Length, _particles.Length);
            Array.Copy(_particles, particles, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size) { _particles = particles.Take(size).ToArray(); }
    }
    public enum ParticleSystemSimulationSpace { Local, World }
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public Vector3 localVelocity;
        public float minEmission, maxEmission;
        public int particleCount { get { return 0; } }
        public void Emit() { }
        public void Emit(int count) { }
        public void ClearParticles() { }
    }
    public class ParticleAnimator : Component { public bool autodestruct; }
    public class ParticleRenderer : Renderer { }

    // ---- scene-wide settings ----
    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.grey;
        public static float fogDensity;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static FogMode fogMode = FogMode.Linear;
        public static Color ambientLight = Color.grey;
        public static Material skybox;
    }
    public class LightmapData { public Texture2D lightmapFar, lightmapNear; }
    public static class LightmapSettings { public static LightmapData[] lightmaps = new LightmapData[0]; }
    public static class QualitySettings { public static int antiAliasing; public static int vSyncCount; public static void SetQualityLevel(int level) { } }

    public static class Resources
    {
        public static Object Load(string path) { return null; }
        public static T Load<T>(string path) where T : Object { return null; }
        public static Object[] FindObjectsOfTypeAll(Type type) { return EngineHost.FindObjects(type, true); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { _done = true, _progress = 1f }; }
    }

    // ---- immediate-mode GUI ----
    public class GUIStyle
    {
        public int fontSize;
        public Font font;
        public TextAnchor alignment;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; font = other.font; alignment = other.alignment; }
    }
    public class GUIStyleState { public Color textColor; public Texture2D background; }
    public class GUIContent { public string text; public GUIContent(string text) { this.text = text; } }
    public class GUISkin : Object { public GUIStyle label = new GUIStyle(), textArea = new GUIStyle(), textField = new GUIStyle(), button = new GUIStyle(); }

    /// <summary>Draws nothing; a text field or area returns the text the host typed, once, cut to its length.</summary>
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;
        public static int depth;
        public static void Label(Rect r, string text) { }
        public static void Label(Rect r, string text, GUIStyle style) { }
        public static void Box(Rect r, string text) { }
        public static bool Button(Rect r, string text) { return false; }
        public static bool Button(Rect r, string text, GUIStyle style) { return false; }
        public static void DrawTexture(Rect r, Texture t) { }
        public static string TextArea(Rect r, string text) { return Typed(text, -1); }
        public static string TextArea(Rect r, string text, int maxLength) { return Typed(text, maxLength); }
        public static string TextArea(Rect r, string text, int maxLength, GUIStyle style) { return Typed(text, maxLength); }
        public static string TextField(Rect r, string text) { return Typed(text, -1); }
        public static string TextField(Rect r, string text, int maxLength) { return Typed(text, maxLength); }
        static string Typed(string text, int maxLength)
        {
            string typed = EngineHost.TakeTyped();
            if (typed == null) return text;
            return maxLength >= 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawRay(Vector3 from, Vector3 dir) { }
    }
}

namespace UnityEngine
{
    public class GUIElement : Behaviour { }
    public class GUITexture : GUIElement { public Texture texture; public Color color = Color.grey; public Rect pixelInset; }
}
