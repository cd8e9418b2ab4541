// Unity engine stand-in: the host-side player loop (not Unity API). It registers scenes and assets,
// builds scenes, runs the messages in Unity's order, steps frames, and resets everything between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Runs a host-driven imitation of Unity's player loop. Scenes register as build callbacks.
    /// Objects created inside Build, Instantiate or a nested build are queued and get Awake and
    /// OnEnable only when the outermost build ends, while objects made inside Prefab are marked as
    /// assets and get no messages. Each Frame runs these phases in order: pending Starts, fixed
    /// steps with physics, Update, invokes, coroutines, engine component updates, LateUpdate,
    /// camera messages, end-of-frame coroutines, delayed destroys, and a requested scene load. All
    /// of these phases share static lists, and most loops walk a copy, so scripts can add or
    /// destroy objects while a phase runs. Message methods are found by reflection and cached per
    /// type and name.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly List<GameObject> s_PendingWake = new List<GameObject>();
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static int s_BuildDepth, s_AssetDepth;
        private static string s_PendingScene;
        internal static bool s_InFixedStep;

        /// <summary>Every line that Debug.Log and its kinds wrote since the last reset.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Prints the log to the console as it is written (the host turns it on).</summary>
        public static bool Echo = true;

        private class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Time; public float Repeat; }

        // ---------------- host API ----------------
        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
        public static void RegisterAsset(string path, Object asset) { s_Assets[path] = asset; }

        /// <summary>Builds objects as a scene holds them: messages start only after the build has set every field.</summary>
        public static void Build(Action build)
        {
            s_BuildDepth++;
            try { build(); }
            finally { s_BuildDepth--; }
            if (s_BuildDepth == 0) WakePending();
        }

        /// <summary>Builds an asset (a prefab): it receives no messages until instantiated.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            s_AssetDepth++;
            try
            {
                var go = new GameObject(name);
                build(go);
                foreach (var t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.m_IsAsset = true;
                return go;
            }
            finally { s_AssetDepth--; }
        }

        public static void LoadScene(string name)
        {
            if (!s_Scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            s_PendingScene = name;
            ApplySceneLoad();
        }

        public static void Step() { Frame(); }
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Frame(); }
        /// <summary>Runs frames until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / Time.fixedDeltaTime - 0.001f);
            Step(frames);
        }

        /// <summary>Forgets every object, scene, asset, input and setting; a fresh data folder for PlayerPrefs.</summary>
        public static void Reset(string dataPath = null)
        {
            // As when the player quits, live objects get OnDisable and OnDestroy first (an exception there is only logged).
            bool rethrow = ThrowExceptions;
            ThrowExceptions = false;
            try { foreach (var go in LiveObjects().Where(g => g.transform.parent == null).ToArray()) DestroyNow(go); }
            finally { ThrowExceptions = rethrow; }
            foreach (var go in s_Objects.ToArray()) go.m_Destroyed = true;
            foreach (var go in s_Objects) foreach (var c in go.m_Components) c.m_Destroyed = true;
            s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
            s_PendingDestroy.Clear(); s_PendingWake.Clear(); s_Scenes.Clear(); s_Assets.Clear();
            s_BuildDepth = s_AssetDepth = 0; s_PendingScene = null; s_InFixedStep = false;
            Log.Clear();
            Time.Reset();
            Input.Reset();
            Application.Reset(dataPath);
            PlayerPrefs.Reload();
            SceneManagement.SceneManager.Reset();
            Physics.Reset();
            Advertisements.Advertisement.Reset();
        }

        /// <summary>Every object of the loaded scene, also those of a build that has not woken yet.</summary>
        public static IEnumerable<GameObject> Objects { get { return s_Objects.Where(g => !g.m_Destroyed); } }

        // ---------------- frame ----------------
        private static void Frame()
        {
            Time.BeginFrame();
            RunStarts();
            while (Time.NextFixedStep())
            {
                s_InFixedStep = true;
                foreach (var b in Snapshot()) if (Runs(b)) Call(b, "FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                s_InFixedStep = false;
                RunCoroutines(c => c.m_Wait is WaitForFixedUpdate);
            }
            Input.BeginFrame();
            foreach (var b in Snapshot()) if (Runs(b)) Call(b, "Update");
            RunInvokes();
            RunCoroutines(c => c.m_Wait == null && c.m_ReadyFrame <= Time.frameCount
                || c.m_Wait is WaitForSeconds && Time.Reached(c.m_ReadyTime)
                || c.m_Wait is Coroutine w && w.m_Done
                || c.m_Wait is CustomYieldInstruction y && !y.keepWaiting);
            foreach (var go in LiveObjects().ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.m_Components.ToArray()) if (!c.m_Destroyed && (!(c is Behaviour b) || b.enabled)) c.EngineUpdate(Time.deltaTime);
            foreach (var b in Snapshot()) if (Runs(b)) Call(b, "LateUpdate");
            Render();
            RunCoroutines(c => c.m_Wait is WaitForEndOfFrame);
            RunDestroys();
            Input.EndFrame();
            ApplySceneLoad();
        }

        // Each active camera renders: OnWillRenderObject on the scripts of shown renderers' objects, then OnPreRender and OnPostRender on its own.
        private static void Render()
        {
            foreach (var cam in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<Camera>().Where(c => c.enabled).ToArray())
            {
                // Unlike Unity, which sends OnWillRenderObject only when the object is visible to
                // the camera, this sends it to every running script whose own object has an
                // enabled Renderer, once per enabled camera, with no culling check.
                foreach (var b in Snapshot())
                    if (Runs(b) && FindMethod(b.GetType(), "OnWillRenderObject") != null && b.GetComponent<Renderer>() is Renderer r && r.enabled) Call(b, "OnWillRenderObject");
                foreach (var msg in new[] { "OnPreRender", "OnPostRender" })
                    foreach (var b in cam.GetComponents<MonoBehaviour>()) if (Runs(b)) Call(b, msg);
            }
        }

        private static MonoBehaviour[] Snapshot() { return s_Behaviours.ToArray(); }
        private static bool Runs(MonoBehaviour b) { return !b.m_Destroyed && b.m_Running && b.m_Started; }

        private static void RunStarts()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var pending = s_Behaviours.Where(b => !b.m_Destroyed && b.m_Running && !b.m_Started).ToArray();
                if (pending.Length == 0) return;
                foreach (var b in pending)
                {
                    if (b.m_Destroyed || !b.m_Running || b.m_Started) continue;
                    b.m_Started = true;
                    var r = Call(b, "Start");
                    if (r is IEnumerator e) StartCoroutine(b, e, null);
                }
            }
        }

        // ---------------- objects and lifecycle ----------------
        internal static void Register(GameObject go)
        {
            if (s_AssetDepth > 0) { go.m_IsAsset = true; return; }
            s_Objects.Add(go);
            if (s_BuildDepth > 0) s_PendingWake.Add(go);
            else go.m_Live = true;
        }

        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed && g.m_Live); }

        private static void WakePending()
        {
            var list = s_PendingWake.ToArray();
            s_PendingWake.Clear();
            foreach (var go in list) go.m_Live = true;
            foreach (var go in list) if (!go.m_Destroyed) Wake(go);
        }

        internal static Component Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && !go.m_IsAsset) s_Behaviours.Add(mb);
            if (go.m_Live && go.activeInHierarchy) WakeComponent(c);
            return c;
        }

        internal static Component ReplaceTransform(GameObject go, Type type)
        {
            var old = go.m_Transform;
            if (old.GetType() == type) return old;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.m_GameObject = go;
            t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
            t.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = t;
            foreach (var ch in old.m_Children) { ch.m_Parent = t; t.m_Children.Add(ch); }
            go.m_Components[go.m_Components.IndexOf(old)] = t;
            go.m_Transform = t;
            return t;
        }

        private static void Wake(GameObject go)
        {
            if (!go.m_Live || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray()) if (!c.m_Destroyed) WakeComponent(c);
        }

        private static void WakeComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (!mb.m_Awoken)
                {
                    mb.m_Awoken = true;
                    Call(mb, "Awake");
                }
                RefreshBehaviour(mb);
            }
            else if (c is Behaviour b) RefreshBehaviour(b);
            else if (c is ParticleSystem ps) ps.Play(); // Play On Awake (Unity's default): plays each time it is activated
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            var go = b.gameObject;
            if (go == null || !go.m_Live) return;
            if (b is MonoBehaviour m && !m.m_Awoken)
            {
                if (go.activeInHierarchy && !b.m_Destroyed) WakeComponent(b);
                return;
            }
            bool want = !b.m_Destroyed && b.m_Enabled && go.activeInHierarchy && !go.m_Destroyed;
            if (want && !b.m_Running)
            {
                b.m_Running = true;
                if (b is MonoBehaviour mb) Call(mb, "OnEnable");
                else b.OnEngineEnable();
            }
            else if (!want && b.m_Running) Disable(b);
        }

        private static void Disable(Behaviour b)
        {
            b.m_Running = false;
            if (b is MonoBehaviour mb) Call(mb, "OnDisable");
            else b.OnEngineDisable();
        }

        /// <summary>Each object of a hierarchy with whether it is active in the hierarchy now.</summary>
        internal static List<KeyValuePair<GameObject, bool>> ActiveStates(GameObject root)
        {
            return root.GetComponentsInChildren<Transform>(true).Select(t => new KeyValuePair<GameObject, bool>(t.gameObject, t.gameObject.activeInHierarchy)).ToList();
        }

        internal static void OnActiveChanged(GameObject root, List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var pair in before)
            {
                var go = pair.Key;
                if (go.m_Destroyed || !go.m_Live) continue;
                bool now = go.activeInHierarchy;
                if (now == pair.Value) continue;
                if (now) Wake(go);
                else
                {
                    foreach (var c in go.m_Components.ToArray())
                    {
                        if (c is Behaviour b) RefreshBehaviour(b);
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        // ---------------- destroy ----------------
        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        private static void RunDestroys()
        {
            var due = s_PendingDestroy.Where(p => Time.Reached(p.Value)).ToList();
            s_PendingDestroy.RemoveAll(due.Contains);
            foreach (var p in due) if (p.Key) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                // As in Unity, the whole hierarchy is disabled (OnDisable) before any of its components is removed.
                foreach (var b in go.GetComponentsInChildren<Behaviour>(true)) if (b.m_Running && go.m_Live) { b.m_Enabled = false; RefreshBehaviour(b); }
                foreach (var child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.m_Components.ToArray()) if (!(c is Transform)) DestroyNow(c);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Destroyed = true;
                go.m_Destroyed = true;
                s_Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b && b.m_Running && c.gameObject.m_Live)
                {
                    b.m_Enabled = false;
                    RefreshBehaviour(b);
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, x => true);
                    s_Invokes.RemoveAll(i => i.Owner == mb);
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                    s_Behaviours.Remove(mb);
                }
                c.OnEngineDestroy();
                c.m_Destroyed = true;
                c.gameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        // ---------------- scenes ----------------
        internal static void RequestScene(string name)
        {
            if (!s_Scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return; }
            s_PendingScene = name;
        }

        private static void ApplySceneLoad()
        {
            if (s_PendingScene == null) return;
            string name = s_PendingScene;
            s_PendingScene = null;
            foreach (var go in LiveObjects().Where(g => g.transform.parent == null && !g.m_DontDestroy).ToArray()) DestroyNow(go);
            s_PendingDestroy.RemoveAll(p => !p.Key);
            Debug.Log("Scene loaded: " + name);
            SceneManagement.SceneManager.SetActive(name);
            Build(s_Scenes[name]);
        }

        // ---------------- messages ----------------
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            s_Methods[(type, name)] = m;
            return m;
        }

        internal static object Call(MonoBehaviour b, string name, object arg = null)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchRethrow(e.InnerException);
                return null;
            }
        }

        /// <summary>When true (the default) an exception in a script stops the run, so tests see it; the host only logs it.</summary>
        public static bool ThrowExceptions = true;
        private static void ExceptionDispatchRethrow(Exception e)
        {
            if (ThrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e).Throw();
            Debug.LogException(e);
        }

        /// <summary>As Unity: messages reach no inactive object (one deactivated by an earlier receiver included).</summary>
        internal static bool SendMessage(GameObject go, string name, object arg)
        {
            bool any = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy)
                {
                    var m = FindMethod(mb.GetType(), name);
                    if (m == null) continue;
                    if (m.GetParameters().Length == 1 && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) continue;
                    any = true;
                    Call(mb, name, arg);
                }
            }
            return any;
        }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            if (c.m_Done) return;
            bool more;
            try { more = c.m_Routine.MoveNext(); }
            catch (Exception e) { Finish(c); ExceptionDispatchRethrow(e); return; }
            if (!more) { Finish(c); return; }
            var y = c.m_Routine.Current;
            c.m_Wait = y;
            if (y is WaitForSeconds w) c.m_ReadyTime = Time.time + w.m_Seconds;
            else if (y is IEnumerator nested && !(y is CustomYieldInstruction))
            {
                var child = StartCoroutine(c.m_Owner, nested, null);
                c.m_Wait = child;
                if (child == null || child.m_Done) { c.m_Wait = null; c.m_ReadyFrame = Time.frameCount; }
            }
            else if (y == null || !(y is YieldInstruction || y is CustomYieldInstruction)) { c.m_Wait = null; c.m_ReadyFrame = Time.frameCount + 1; }
        }

        private static void Finish(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
        }

        private static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Owner.m_Destroyed) { if (!c.m_Done) Finish(c); continue; }
                if (ready(c)) Advance(c);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_Coroutines.Where(c => c.m_Owner == owner && which(c)).ToArray()) Finish(c);
        }

        // ---------------- invoke ----------------
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Any(i => i.Owner == owner && i.Method == method);
        }
        private static void RunInvokes()
        {
            foreach (var i in s_Invokes.Where(i => Time.Reached(i.Time)).ToArray())
            {
                if (i.Repeat > 0f) i.Time += i.Repeat; else s_Invokes.Remove(i);
                if (!i.Owner.m_Destroyed) Call(i.Owner, i.Method);
            }
        }

        // ---------------- instantiate ----------------
        internal static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation, bool keepLocal) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject || original is TextAsset || original is Material || !(original is GameObject || original is Component))
            {
                var copy = (T)CopyObject(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            s_BuildDepth++;
            try
            {
                clone = CloneHierarchy(srcGo, map);
                clone.name = srcGo.name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, !keepLocal);
                if (placed) { clone.transform.position = position; clone.transform.rotation = rotation; }
            }
            finally { s_BuildDepth--; }
            if (s_BuildDepth == 0) WakePending();
            return (T)map[original];
        }

        private static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            map[src] = go;
            if (src.transform is RectTransform srt)
            {
                var rt = (RectTransform)ReplaceTransform(go, typeof(RectTransform));
                rt.sizeDelta = srt.sizeDelta; rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot;
            }
            map[src.transform] = go.transform;
            go.tag = src.tag; go.layer = src.layer; go.m_ActiveSelf = src.m_ActiveSelf;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                if (copy is MonoBehaviour mb) s_Behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (var child in src.transform.m_Children)
            {
                var cc = CloneHierarchy(child.gameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        private static object CopyObject(object src)
        {
            var copy = RuntimeHelpers.GetUninitializedObject(src.GetType());
            CopyFields(src, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [src] = copy });
            return copy;
        }

        private static readonly HashSet<string> s_Bookkeeping = new HashSet<string>
            { "m_Id", "m_Destroyed", "m_GameObject", "m_Running", "m_Awoken", "m_Started" };

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            bool engineType = src.GetType().Assembly == typeof(Object).Assembly || !(src is MonoBehaviour);
            for (var t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (s_Bookkeeping.Contains(f.Name) && f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                    if (f.IsInitOnly && !engineType) continue;
                    bool serialized = f.IsPublic && !f.IsNotSerialized || f.IsDefined(typeof(SerializeField), false);
                    bool engineField = f.DeclaringType.Assembly == typeof(Object).Assembly;
                    // For a source that is not a Component, such as a ScriptableObject, every
                    // instance field is copied, private and non-serialized ones included. Unity's
                    // Instantiate copies only serialized fields, so a clone made here can carry
                    // runtime state that a Unity clone would not have.
                    if (!serialized && !engineField && !(engineType && !(src is Component))) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        private static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (map.TryGetValue(v, out var mapped)) return mapped;
            if (v is Object) return v;
            if (v is Delegate) return null;
            var type = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (var e in list) copy.Add(Remap(e, map));
                return copy;
            }
            // Dictionaries are deep-copied here whenever the field itself gets copied. Unity does
            // not serialize Dictionary fields, so in Unity a cloned script's dictionary keeps
            // whatever its constructor or field initializer set, not the original's contents.
            if (v is IDictionary dict && type.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (DictionaryEntry e in dict) copy[Remap(e.Key, map)] = Remap(e.Value, map);
                return copy;
            }
            if (type.IsValueType) return v;
            if (type.IsSerializable || type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }
    }
}
