// The engine stand-in's own class (not Unity's): it keeps the scene, runs Unity's lifecycle (Awake,
// OnEnable, Start, FixedUpdate and the trigger pass, Update, Invoke, coroutines, LateUpdate, OnGUI,
// end-of-frame destruction and level loads) and lets the host register scenes, step frames and feed input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Due; public float Repeat; }
        class TimedDestroy { public Object Target; public float Due; }
        class SceneEntry { public string Name; public Action Build; }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Collider> _colliders = new List<Collider>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly List<TimedDestroy> _timedDestroys = new List<TimedDestroy>();
        static readonly Dictionary<int, SceneEntry> _scenes = new Dictionary<int, SceneEntry>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static int _assetDepth;
        static int _deferDepth;
        static readonly List<GameObject> _deferred = new List<GameObject>();
        internal static readonly List<AsyncOperation> _loads = new List<AsyncOperation>();

        /// <summary>Where Debug.Log and the other console messages go.</summary>
        public static TextWriter Log = Console.Error;
        /// <summary>The layer names, by number, that LayerMask.NameToLayer reads; the host adds its own.</summary>
        public static readonly string[] LayerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null };
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;
        /// <summary>The frame length the host steps by, in seconds.</summary>
        public static float FrameTime = 1f / 30f;

        /// <summary>While true, new GameObjects are assets (prefabs): outside the scene, without lifecycle.</summary>
        public static bool BuildingAssets { get { return _assetDepth > 0; } }
        /// <summary>Builds prefabs: the objects made inside are templates for Instantiate.</summary>
        public static T Asset<T>(Func<T> build)
        {
            _assetDepth++;
            try { return build(); }
            finally { _assetDepth--; }
        }
        /// <summary>Builds scene objects as a scene load does: Awake and OnEnable run once all of them stand.</summary>
        public static void Build(Action build)
        {
            _deferDepth++;
            try { build(); }
            finally
            {
                if (--_deferDepth == 0)
                {
                    GameObject[] made = _deferred.ToArray();
                    _deferred.Clear();
                    foreach (GameObject go in made) if (!go._destroyed) Refresh(go);
                }
            }
        }

        public static void RegisterScene(int index, string name, Action build) { _scenes[index] = new SceneEntry { Name = name, Build = build }; }
        internal static int SceneIndex(string name)
        {
            foreach (var kv in _scenes) if (kv.Value.Name == name) return kv.Key;
            Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return -1;
        }

        /// <summary>Forgets every object, scene, timer and input, and sets the clock back: a new start.</summary>
        public static void Reset()
        {
            // What the last start made is gone, as in a new process: references to it read as null.
            foreach (GameObject go in _objects) { go._destroyed = true; foreach (Component c in go._components) c._destroyed = true; }
            _objects.Clear(); _behaviours.Clear(); _colliders.Clear(); _invokes.Clear(); _coroutines.Clear();
            _destroyQueue.Clear(); _timedDestroys.Clear(); _scenes.Clear(); _deferred.Clear(); _loads.Clear();
            _assetDepth = 0; _deferDepth = 0; QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Physics.Reset();
            Application.Reset();
        }

        /// <summary>Loads the first scene (index 0) at once.</summary>
        public static void Start(int index = 0) { LoadScene(index, false); }

        /// <summary>Runs frames for the given number of seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame(FrameTime);
        }

        /// <summary>One frame of the engine's loop.</summary>
        public static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            Input.BeginFrame();
            while (Time._fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time._fixedTime += Time.fixedDeltaTime;
                RunStarts();
                Time._inFixed = true;
                foreach (MonoBehaviour mb in Live()) if (mb._started) CallCached(mb, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time._inFixed = false;
                RunCoroutines(typeof(WaitForFixedUpdate));
            }
            RunStarts();
            foreach (MonoBehaviour mb in Live()) if (mb._started) CallCached(mb, "Update");
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
                if (animator.enabled && !animator._destroyed) animator.Step(Time.deltaTime);
            RunInvokes();
            RunCoroutines(null);
            foreach (MonoBehaviour mb in Live()) if (mb._started) CallCached(mb, "LateUpdate");
            // OnGUI is called once a frame here; Unity calls it at least twice a frame, once for
            // the layout event and once for repaint, and again for each input event.
            foreach (MonoBehaviour mb in Live()) if (mb._started) CallCached(mb, "OnGUI");
            RunCoroutines(typeof(WaitForEndOfFrame));
            EndOfFrame();
            if (QuitRequested) Shutdown();
        }

        /// <summary>Start runs before a script's first FixedUpdate or Update.</summary>
        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb._started || !mb.isActiveAndEnabled) continue;
                mb._started = true;
                IEnumerator r = Call(mb, "Start", null, false) as IEnumerator;
                if (r != null) StartCoroutine(mb, r, null);
            }
        }

        static MonoBehaviour[] Live()
        {
            return _behaviours.Where(mb => !mb._destroyed && mb._enabled && mb._gameObject.activeInHierarchy).ToArray();
        }

        /// <summary>The application ends: every object is destroyed, as Unity does on quitting, and the prefs are written.</summary>
        static void Shutdown()
        {
            // No OnApplicationQuit message is sent before the objects go, unlike Unity, which
            // sends it to every GameObject when the application quits.
            foreach (GameObject go in _objects.ToArray())
                if (!go._destroyed && go.transform.parent == null) DestroyNow(go);
            PlayerPrefs.Save();
        }

        static void EndOfFrame()
        {
            foreach (TimedDestroy td in _timedDestroys.ToArray())
                if (td.Due <= Time.time) { _timedDestroys.Remove(td); _destroyQueue.Add(td.Target); }
            while (_destroyQueue.Count > 0)
            {
                Object o = _destroyQueue[0];
                _destroyQueue.RemoveAt(0);
                if (!o._destroyed) DestroyNow(o);
            }
            foreach (AsyncOperation op in _loads.ToArray())
            {
                if (op.isDone) { _loads.Remove(op); continue; }
                // Progress grows by a fixed 0.3 at each end of frame (0.3, 0.6, then 0.9), so a
                // load whose scene activation is allowed completes at the third end of frame after
                // it begins, whatever the scene; in Unity progress follows the real loading work.
                op._progress = Mathf.Min(0.9f, op._progress + 0.3f);
                if (op._progress >= 0.9f && op.allowSceneActivation)
                {
                    _loads.Remove(op);
                    LoadScene(op._scene, op._additive);
                    op._progress = 1f;
                    op._done = true;
                }
            }
        }

        internal static void LoadScene(int index, bool additive)
        {
            SceneEntry scene;
            if (!_scenes.TryGetValue(index, out scene)) { Debug.LogError("Level " + index + " is not registered."); return; }
            if (!additive)
            {
                foreach (GameObject go in _objects.ToArray())
                    if (!go._destroyed && go.transform.parent == null && !go._dontDestroy) DestroyNow(go);
                Application._loadedLevelName = scene.Name;
                Time._levelLoadTime = Time.time;
            }
            Build(scene.Build);
            if (!additive)
                foreach (MonoBehaviour mb in _behaviours.ToArray())
                    if (!mb._destroyed && mb._gameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", index, false);
        }

        // ---- input from the host ----
        static string _typed;
        /// <summary>A finger drawn across the screen over a few frames.</summary>
        public static void Swipe(Vector2 from, Vector2 to, int moveFrames = 3) { Input.QueueStroke(from, to, moveFrames); }
        /// <summary>A finger put down and lifted at one point.</summary>
        public static void Tap(Vector2 at) { Input.QueueStroke(at, at, 0); }
        /// <summary>A key pressed for one frame.</summary>
        public static void Key(KeyCode key) { Input.QueueKey(key); }
        /// <summary>Text that the next GUI text area takes.</summary>
        public static void Type(string text) { _typed = text; }
        internal static string TakeTyped() { string t = _typed; _typed = null; return t; }
        /// <summary>True while queued touches or keys are still to be played.</summary>
        public static bool InputPending { get { return Input.Busy; } }

        // ---- objects ----
        internal static void Register(GameObject go)
        {
            if (go._isAsset) return;
            _objects.Add(go);
            if (_deferDepth > 0) _deferred.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects() { return _objects.Where(g => !g._destroyed).ToArray(); }

        internal static void ComponentAdded(Component c)
        {
            GameObject go = c._gameObject;
            if (go._isAsset) return;
            if (c is MonoBehaviour) _behaviours.Add((MonoBehaviour)c);
            if (c is Collider) _colliders.Add((Collider)c);
            if (_deferDepth == 0 && go.activeInHierarchy && c is MonoBehaviour) RefreshOne((MonoBehaviour)c);
        }
        internal static IEnumerable<Collider> Colliders() { return _colliders.Where(c => !c._destroyed && c._enabled && c._gameObject.activeInHierarchy).ToArray(); }

        internal static void EnabledChanged(Behaviour b) { if (b is MonoBehaviour) RefreshOne((MonoBehaviour)b); }

        /// <summary>Brings every script under go in line with its object's state: Awake, OnEnable, OnDisable.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go._isAsset || _deferDepth > 0) return;
            foreach (Transform t in Transform.Walk(go.transform, true))
                foreach (Component c in t.gameObject._components.ToArray())
                    if (c is MonoBehaviour) RefreshOne((MonoBehaviour)c);
        }
        static void RefreshOne(MonoBehaviour mb)
        {
            if (mb._destroyed || mb._gameObject._isAsset || _deferDepth > 0) return;
            bool active = mb._gameObject.activeInHierarchy;
            if (active && !mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake", null, false);
                active = !mb._destroyed && mb._gameObject.activeInHierarchy;
            }
            if (active && mb._enabled && !mb._onEnabled)
            {
                mb._onEnabled = true;
                Call(mb, "OnEnable", null, false);
            }
            else if ((!active || !mb._enabled) && mb._onEnabled)
            {
                mb._onEnabled = false;
                Call(mb, "OnDisable", null, false);
            }
            if (!active) StopCoroutines(mb, c => true);
        }

        internal static void QueueDestroy(Object o) { if (!_destroyQueue.Contains(o)) _destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float t) { _timedDestroys.Add(new TimedDestroy { Target = o, Due = Time.time + t }); }

        internal static void DestroyNow(Object o)
        {
            if (o._destroyed) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                Transform[] all = Transform.Walk(go.transform, true).ToArray();
                foreach (Transform t in all)
                    foreach (MonoBehaviour mb in t.gameObject._components.OfType<MonoBehaviour>().ToArray())
                        if (mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable", null, false); }
                foreach (Transform t in all)
                    foreach (MonoBehaviour mb in t.gameObject._components.OfType<MonoBehaviour>().ToArray())
                        if (mb._awoken && !mb._destroyed) Call(mb, "OnDestroy", null, false);
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                foreach (Transform t in all)
                {
                    foreach (Component c in t.gameObject._components) Forget(c);
                    t.gameObject._destroyed = true;
                    _objects.Remove(t.gameObject);
                }
                return;
            }
            Component comp = o as Component;
            if (comp != null)
            {
                // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses
                // and logs an error telling the caller to destroy the GameObject instead.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && mb._onEnabled) { mb._onEnabled = false; Call(mb, "OnDisable", null, false); }
                if (mb != null && mb._awoken) Call(mb, "OnDestroy", null, false);
                comp._gameObject._components.Remove(comp);
                Forget(comp);
                return;
            }
            o._destroyed = true;
        }
        static void Forget(Component c)
        {
            c._destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                _behaviours.Remove(mb);
                StopCoroutines(mb, x => true);
                _invokes.RemoveAll(i => i.Owner == mb);
            }
            if (c is Collider) _colliders.Remove((Collider)c);
        }

        internal static Object[] FindObjects(Type type, bool includeInactive)
        {
            IEnumerable<GameObject> gos = _objects.Where(g => !g._destroyed && (includeInactive || g.activeInHierarchy));
            // Asking for Object gives only GameObjects here, while Unity's FindObjectsOfType for
            // that type also returns components.
            if (type == typeof(GameObject) || type == typeof(Object)) return gos.Cast<Object>().ToArray();
            // Types that are neither GameObject nor Component, such as ScriptableObject, give an
            // empty array here, while Unity returns the loaded instances.
            if (!typeof(Component).IsAssignableFrom(type)) return new Object[0];
            return gos.SelectMany(g => g._components.Where(c => !c._destroyed && type.IsInstanceOfType(c))).Cast<Object>().ToArray();
        }

        internal static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            bool rootOnly = name.StartsWith("/");
            foreach (GameObject go in _objects)
            {
                if (go._destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
                if (rootOnly && go.transform.parent != null) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        // ---- messages ----
        static MethodInfo Method(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo m;
            if (_methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && (args < 0 ? x.GetParameters().Length <= 1 : x.GetParameters().Length == args));
            _methods[key] = m;
            return m;
        }

        static void CallCached(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name, 0);
            if (m != null && !mb._destroyed) Invoke(mb, m, null);
        }

        /// <summary>Calls a method by name (private ones too) with no argument or one; returns what it returned.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg, bool required)
        {
            MethodInfo m = Method(mb.GetType(), name, -1);
            if (m == null)
            {
                if (required) Debug.LogError("Method " + name + " not found on " + mb.GetType().Name);
                return null;
            }
            return Invoke(mb, m, arg);
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            bool found = false;
            foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb._destroyed) continue;
                MethodInfo m = Method(mb.GetType(), name, -1);
                if (m == null) continue;
                found = true;
                Invoke(mb, m, arg);
            }
            return found;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            _invokes.Add(new InvokeEntry { Owner = mb, Method = name, Due = Time.time + time, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name) { _invokes.RemoveAll(i => i.Owner == mb && (name == null || i.Method == name)); }
        internal static bool IsInvoking(MonoBehaviour mb, string name) { return _invokes.Any(i => i.Owner == mb && (name == null || i.Method == name)); }
        static void RunInvokes()
        {
            foreach (InvokeEntry e in _invokes.OrderBy(i => i.Due).ToArray())
            {
                if (e.Due > Time.time || !_invokes.Contains(e)) continue;
                if (e.Owner._destroyed) { _invokes.Remove(e); continue; }
                if (e.Repeat > 0f) e.Due += e.Repeat; else _invokes.Remove(e);
                Call(e.Owner, e.Method, null, true);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            Coroutine co = new Coroutine { _owner = mb, _methodName = name };
            co._stack.Push(routine);
            if (!mb._gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                co._finished = true;
                return co;
            }
            _coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in _coroutines.Where(c => c._owner == mb && which(c)).ToArray())
            {
                co._finished = true;
                _coroutines.Remove(co);
            }
        }

        class Waiting { public object What; public int Frame; public float Until; }

        static void Advance(Coroutine co)
        {
            while (co._stack.Count > 0)
            {
                IEnumerator top = co._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co._stack.Clear(); break; }
                if (co._finished) return;
                if (!more) { co._stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator) { co._stack.Push((IEnumerator)cur); continue; }
                WaitForSeconds wfs = cur as WaitForSeconds;
                co._waitFor = new Waiting { What = cur, Frame = Time.frameCount, Until = wfs != null ? Time.time + wfs._seconds : 0f };
                return;
            }
            co._finished = true;
            _coroutines.Remove(co);
        }

        static void RunCoroutines(Type phase)
        {
            foreach (Coroutine co in _coroutines.ToArray())
            {
                if (co._finished || !_coroutines.Contains(co)) continue;
                if (co._owner._destroyed || !co._owner._gameObject.activeInHierarchy) { co._finished = true; _coroutines.Remove(co); continue; }
                Waiting w = (Waiting)co._waitFor;
                object what = w.What;
                bool ready;
                if (phase != null) ready = what != null && what.GetType() == phase;
                else if (what is WaitForEndOfFrame || what is WaitForFixedUpdate) ready = false;
                else if (what is WaitForSeconds) ready = Time.time >= w.Until;
                else if (what is AsyncOperation) ready = ((AsyncOperation)what).isDone;
                else if (what is Coroutine) ready = ((Coroutine)what)._finished;
                else if (what is WWW) ready = ((WWW)what).isDone;
                else ready = Time.frameCount > w.Frame;
                if (ready) Advance(co);
            }
        }
    }
}
