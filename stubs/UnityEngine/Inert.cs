// Stand-in for the parts of UnityEngine that draw, sound or animate: renderers, materials, shaders,
// textures, meshes (vertices and bounds kept: lanes are read from them), fonts, text meshes, particles,
// audio, Animation and Animator (what they are told is kept and reported back plainly), lights,
// RenderSettings, LightmapSettings, Resources, GUI (a text area returns what the host typed) and Gizmos.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates the engine's drawing, sound and animation classes as plain data with no output.
    /// Animation and AudioSource judge "playing" by comparing elapsed Time against the clip's
    /// length. Animator stores its parameters under a hash of their names. Each Step of the
    /// Animator walks a RuntimeAnimatorController's transitions, exits and timed events, and the
    /// engine calls Step after the scripts' Update.
    /// </summary>
    public class Shader : Object
    {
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
        public void SetColor(string name, Color c) { _props[name] = c; }
        public Color GetColor(string name) { object v; return _props.TryGetValue(name, out v) && v is Color ? (Color)v : Color.white; }
        public void SetFloat(string name, float f) { _props[name] = f; }
        public void SetVector(string name, Vector4 v) { _props[name] = v; }
        public void SetTexture(string name, Texture t) { _props[name] = t; }
        public Texture GetTexture(string name) { object v; return _props.TryGetValue(name, out v) ? v as Texture : null; }
        public void SetTextureOffset(string name, Vector2 o) { _props[name + "_ST_offset"] = o; }
        public void SetTextureScale(string name, Vector2 s) { _props[name + "_ST_scale"] = s; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public enum TextureFormat { RGB24 = 3 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public void Apply() { }
        /// <summary>
        /// ReadPixels does nothing in this stub, unlike Unity, which copies the given rectangle of
        /// the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int x, int y) { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public int antiAliasing { get; set; }
    }

    public class Mesh : Object
    {
        Vector3[] _vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        /// <summary>A fresh copy on each read, as Unity gives.</summary>
        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Bounds bounds { get; set; }
        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = new Bounds(); return; }
            Bounds b = new Bounds(_vertices[0], Vector3.zero);
            foreach (Vector3 v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
        /// <summary>
        /// Empty in this stub, unlike Unity, which computes the normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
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
        public Material material { get { return _materials.Length > 0 ? _materials[0] : null; } set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return _materials; } set { _materials = value; } }
        public Bounds bounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Bounds local = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Bounds b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                // Only the transformed centre, min and max corners are enclosed here, unlike
                // Unity, whose bounds hold the whole transformed box, so a rotated object can get
                // smaller bounds in this stub.
                b.Encapsulate(transform.TransformPoint(local.min));
                b.Encapsulate(transform.TransformPoint(local.max));
                return b;
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Font : Object { public Material material; }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Light : Behaviour { public Color color = Color.white; }

    // ---- animation ----
    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum PlayMode { StopSameLayer = 0 }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float speed = 1f;
        public float time;
        public bool enabled;
        public WrapMode wrapMode;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
        public static implicit operator bool(AnimationState s) { return s != null; }
        public float normalizedSpeed { get { return length > 0 ? speed / length : 0f; } set { speed = value * length; } }
    }

    /// <summary>Legacy Animation: clips by name; a played clip counts as playing until its length has passed.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        string _playing;
        float _startedAt;
        public AnimationClip clip;
        public WrapMode wrapMode;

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
        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
        public bool Play() { return clip != null && Play(clip.name); }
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
        /// <summary>
        /// Switches to the clip at once in this stub, unlike Unity, which blends from the playing
        /// clip over a fade time.
        /// </summary>
        public void CrossFade(string name) { Play(name); }
        public void Stop() { _playing = null; foreach (AnimationState s in _states.Values) s.enabled = false; }
        public void Rewind() { foreach (AnimationState s in _states.Values) s.time = 0f; _startedAt = Time.time; }
        /// <summary>
        /// Empty in this stub, unlike Unity, which applies the current pose of the enabled states
        /// to the object.
        /// </summary>
        public void Sample() { }
        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            if (_playing != name || s == null) return false;
            WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
            return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever
                || (Time.time - _startedAt) * Mathf.Abs(s.speed) < s.length;
        }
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

    public struct AnimatorStateInfo
    {
        internal string _name, _tag;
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
        public bool applyRootMotion;
        public float speed = 1f;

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
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { object v; return _params.TryGetValue(id, out v) && v is bool && (bool)v; }
        public void SetFloat(string name, float v) { _params[StringToHash(name)] = v; }
        public void SetInteger(string name, int v) { _params[StringToHash(name)] = v; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { object v; return _params.TryGetValue(id, out v) && v is int ? (int)v : 0; }
        /// <summary>
        /// Layer and normalizedTime are ignored here and the state always starts from its
        /// beginning, unlike Unity, which starts it at normalizedTime.
        /// </summary>
        public void Play(string state, int layer = -1, float normalizedTime = 0f)
        {
            RuntimeAnimatorController.State s = runtimeAnimatorController != null ? runtimeAnimatorController.Find(LastPart(state)) : null;
            if (s != null) Enter(s);
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return Info(Current, _stateTime); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return _next != null ? Info(_next, 0f) : new AnimatorStateInfo(); }
        public bool IsInTransition(int layer) { return _next != null; }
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
            return new AnimatorStateInfo { _name = s.Name, _tag = s.Tag };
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
    public class AudioClip : Object { public float length = 1f; }

    /// <summary>Keeps what it is told; a played clip counts as playing until its length has passed.</summary>
    public class AudioSource : Behaviour
    {
        float _startedAt = -1f;
        bool _paused;
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool isPlaying
        {
            get { return _startedAt >= 0f && !_paused && (loop || clip == null || Time.realtimeSinceStartup - _startedAt < clip.length); }
        }
        /// <summary>
        /// The setter drops its value in this stub, unlike Unity, which moves playback to that
        /// time.
        /// </summary>
        public float time { get { return _startedAt >= 0f ? Time.realtimeSinceStartup - _startedAt : 0f; } set { } }
        public void Play() { _startedAt = Time.realtimeSinceStartup; _paused = false; }
        /// <summary>
        /// The delay is ignored and the clip starts at once, unlike Unity, which waits that many
        /// seconds first.
        /// </summary>
        public void PlayDelayed(float delay) { Play(); }
        public void Stop() { _startedAt = -1f; _paused = false; }
        public void Pause() { _paused = true; }
    }
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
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
        }
        public int maxParticles = 1000;
        public float duration = 5f;
        public float startSpeed = 5f;
        public float emissionRate = 10f;
        public int particleCount { get { return _particles.Length; } }
        public bool isPlaying { get { return _playing; } }
        public bool isPaused { get; private set; }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { _playing = true; isPaused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { _playing = false; }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { isPaused = true; }
        public int GetParticles(Particle[] particles)
        {
            int n = Mathf.Min(particles.Length, _particles.Length);
            Array.Copy(_particles, particles, n);
            return n;
        }
        public void SetParticles(Particle[] particles, int size) { _particles = particles.Take(size).ToArray(); }
    }
    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public Vector3 localVelocity;
    }

    // ---- scene-wide settings ----
    public static class RenderSettings
    {
        public static Color fogColor = Color.grey;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static Color ambientLight = Color.grey;
    }
    public class LightmapData { }
    public static class LightmapSettings { public static LightmapData[] lightmaps = new LightmapData[0]; }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type) { return EngineHost.FindObjects(type, true); }
        /// <summary>
        /// Gives an operation that is already done, unlike Unity, which unloads asynchronously and
        /// completes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { _done = true, _progress = 1f }; }
    }

    // ---- immediate-mode GUI ----
    public class GUIStyle
    {
        public Font font;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
    }
    public class GUIStyleState { public Color textColor; }

    /// <summary>Draws nothing; a text area returns the text the host typed, once, cut to its length.</summary>
    public static class GUI
    {
        public static void Label(Rect r, string text, GUIStyle style) { }
        public static string TextArea(Rect r, string text, int maxLength, GUIStyle style) { return Typed(text, maxLength); }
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
    }
}

namespace UnityEngine
{
    public class GUIElement : Behaviour { }
    public class GUITexture : GUIElement { public Texture texture; }
}
