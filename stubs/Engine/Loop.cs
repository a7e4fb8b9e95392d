// Stand-in for the Unity engine's player loop: scenes, the frame loop, script messages,
// coroutines, Invoke, Instantiate and Destroy. The start drives it through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Length of one frame in seconds before Time.timeScale.</summary>
        public static float FrameLength = 0.025f;
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static bool building;
        internal static int frame;
        internal static event Action Tick;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
        static readonly List<KeyValuePair<float, Object>> doomed = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<Type, ScriptInfo> infos = new Dictionary<Type, ScriptInfo>();
        static string sceneRequest;

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Destroys every object and builds the named scene; Awake and OnEnable run once it all exists.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray()) { if (go && go.transform.parentT == null) DestroyNow(go); }
            objects.Clear(); behaviours.Clear(); pendingStart.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear();
            QuitRequested = false;
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (GameObject go in objects.ToArray()) { if (go.transform.parentT == null) AwakenTree(go); }
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            frame++;
            Time.deltaTime = FrameLength * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            int count = behaviours.Count;
            // FixedUpdate runs exactly once per frame here, before the physics step and with the
            // same scaled delta time. Unity differs: it runs FixedUpdate on its own fixed
            // timestep, zero or more times per frame.
            for (int i = 0; i < count; i++) { var b = behaviours[i]; if (Ready(b)) Call(b, Info(b).FixedUpdate); }
            Physics2D.Step(Time.deltaTime);
            for (int i = 0; i < count; i++) { var b = behaviours[i]; if (Ready(b)) Call(b, Info(b).Update); }
            RunRoutines();
            RunInvokes();
            Tick?.Invoke();
            count = behaviours.Count;
            for (int i = 0; i < count; i++) { var b = behaviours[i]; if (Ready(b)) Call(b, Info(b).LateUpdate); }
            Renderer.CheckVisibility();
            for (int i = doomed.Count - 1; i >= 0; i--)
            {
                if (doomed[i].Key > Time.time) continue;
                Object o = doomed[i].Value;
                doomed.RemoveAt(i);
                DestroyNow(o);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
            if (sceneRequest != null) { string s = sceneRequest; sceneRequest = null; LoadScene(s); }
        }

        /// <summary>Runs frames for that much game time, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end && !QuitRequested) Step();
        }

        internal static void RequestScene(string name) { sceneRequest = name; }

        static bool Ready(MonoBehaviour b) { return b.started && !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void RunStarts()
        {
            bool ran = true;
            while (ran)
            {
                ran = false;
                foreach (MonoBehaviour b in pendingStart.ToArray())
                {
                    if (b.destroyed) { pendingStart.Remove(b); continue; }
                    if (!b.enabled || !b.gameObject.activeInHierarchy) continue;
                    pendingStart.Remove(b);
                    b.started = true;
                    Call(b, Info(b).Start);
                    ran = true;
                }
            }
        }

        // ---- script messages ----

        internal sealed class ScriptInfo
        {
            readonly Type type;
            readonly Dictionary<string, MethodInfo[]> found = new Dictionary<string, MethodInfo[]>();
            public Action<object> Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy;

            public ScriptInfo(Type type)
            {
                this.type = type;
                Awake = Make("Awake"); OnEnable = Make("OnEnable"); Start = Make("Start"); Update = Make("Update");
                FixedUpdate = Make("FixedUpdate"); LateUpdate = Make("LateUpdate"); OnDisable = Make("OnDisable"); OnDestroy = Make("OnDestroy");
            }

            /// <summary>Methods of that name with 0 or 1 parameter, the most derived first.</summary>
            public MethodInfo[] Methods(string name)
            {
                MethodInfo[] list;
                if (found.TryGetValue(name, out list)) return list;
                var result = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.GetParameters().Length > 1 || m.IsGenericMethod) continue;
                        if (result.Exists(r => r.GetParameters().Length == m.GetParameters().Length && r.GetBaseDefinition() == m.GetBaseDefinition())) continue;
                        result.Add(m);
                    }
                }
                found[name] = list = result.ToArray();
                return list;
            }

            public MethodInfo Find(string name, int parameters)
            { return Array.Find(Methods(name), m => m.GetParameters().Length == parameters); }

            Action<object> Make(string name)
            {
                MethodInfo m = Find(name, 0);
                if (m == null || m.ReturnType != typeof(void)) return null;
                Type caller = typeof(Caller<>).MakeGenericType(m.DeclaringType);
                object c = Activator.CreateInstance(caller, m);
                return (Action<object>)Delegate.CreateDelegate(typeof(Action<object>), c, caller.GetMethod("Call"));
            }
        }

        sealed class Caller<T>
        {
            readonly Action<T> call;
            public Caller(MethodInfo m) { call = (Action<T>)Delegate.CreateDelegate(typeof(Action<T>), m); }
            public void Call(object o) { call((T)o); }
        }

        internal static ScriptInfo Info(MonoBehaviour b)
        {
            ScriptInfo info;
            Type t = b.GetType();
            if (!infos.TryGetValue(t, out info)) infos[t] = info = new ScriptInfo(t);
            return info;
        }

        internal static void Call(MonoBehaviour b, Action<object> method)
        {
            if (method == null) return;
            try { method(b); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void Send(GameObject go, string name, object value, SendMessageOptions options, bool children)
        {
            bool received = false;
            if (go.activeInHierarchy)
            {
                foreach (Component c in go.components.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if (b == null || b.destroyed) continue;
                    foreach (MethodInfo m in Info(b).Methods(name))
                    {
                        ParameterInfo[] p = m.GetParameters();
                        if (p.Length == 0) { Invoke(b, m, null); received = true; }
                        else if (value == null || p[0].ParameterType.IsInstanceOfType(value))
                        {
                            object arg = value ?? (p[0].ParameterType.IsValueType ? Activator.CreateInstance(p[0].ParameterType) : null);
                            Invoke(b, m, new[] { arg }); received = true;
                        }
                    }
                }
            }
            if (children) { foreach (Transform child in go.transform.children.ToArray()) Send(child.gameObject, name, value, SendMessageOptions.DontRequireReceiver, true); }
            if (!received && !children && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- activation ----

        internal static void Awaken(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            ScriptInfo info = Info(b);
            behaviours.Add(b);
            Call(b, info.Awake);
            if (b.enabled && !b.destroyed) Call(b, info.OnEnable);
            if (info.Start != null) pendingStart.Add(b); else b.started = true;
        }

        static void AwakenTree(GameObject go)
        {
            if (go.destroyed || !go.self) return;
            go.awoken = true;
            foreach (Component c in go.components.ToArray()) { if (c is MonoBehaviour b && go.activeInHierarchy) Awaken(b); }
            foreach (Transform child in go.transform.children.ToArray()) AwakenTree(child.gameObject);
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.self == value) return;
            bool before = go.activeInHierarchy;
            go.self = value;
            if (building || before == go.activeInHierarchy) return;
            if (value) Enable(go);
            else Disable(go);
        }

        static void Enable(GameObject go)
        {
            if (!go.awoken) { AwakenTree(go); return; }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (!b.awoken) Awaken(b);
                    else if (b.enabled) Call(b, Info(b).OnEnable);
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) { if (child.gameObject.self) Enable(child.gameObject); }
        }

        static void Disable(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    routines.RemoveAll(r => { if (r.owner == b) r.done = true; return r.done; });
                    if (b.enabled) Call(b, Info(b).OnDisable);
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) { if (child.gameObject.self) Disable(child.gameObject); }
        }

        internal static GameObject FindWithTag(string tag)
        {
            // Any tag string is accepted and compared, so a tag that is not defined gives null
            // here. Unity instead throws for a tag it doesn't define.
            foreach (GameObject go in objects) { if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go; }
            return null;
        }

        internal static GameObject Find(string name)
        {
            // The whole name is compared, so a name with slashes matches nothing here. Unity
            // instead treats a slash as a path separator and walks the hierarchy from parent to
            // child.
            foreach (GameObject go in objects) { if (!go.destroyed && go.name == name && go.activeInHierarchy) return go; }
            return null;
        }

        internal static void Walk(Transform t, Action<Transform> action)
        {
            action(t);
            foreach (Transform child in t.children.ToArray()) Walk(child, action);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartRoutine(MonoBehaviour owner, string name, IEnumerator e)
        {
            var r = new Coroutine { owner = owner, name = name, routine = e };
            if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object is inactive!"); return r; }
            routines.Add(r);
            Advance(r);
            return r;
        }

        static void Advance(Coroutine r)
        {
            bool more;
            try { more = r.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || r.done) { r.done = true; return; }
            // Only WaitForSeconds delays by time here. Every other yielded value, including null
            // and another coroutine, resumes on the next frame. In Unity, yielding a started
            // coroutine waits until it finishes.
            var wait = r.routine.Current as WaitForSeconds;
            r.frame = frame + 1;
            r.wake = wait != null ? Time.time + wait.seconds : 0;
        }

        static void RunRoutines()
        {
            foreach (Coroutine r in routines.ToArray())
            {
                if (r.done) continue;
                if (r.owner.destroyed) { r.done = true; continue; }
                if (frame >= r.frame && Time.time >= r.wake) Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void StopRoutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine r in routines) { if (r.owner == owner && (name == null || r.name == name)) r.done = true; }
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        { invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + time, new KeyValuePair<MonoBehaviour, string>(owner, name))); }

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.Key <= Time.time);
            invokes.RemoveAll(i => i.Key <= Time.time);
            foreach (var i in due)
            {
                MonoBehaviour b = i.Value.Key;
                if (b.destroyed) continue;
                MethodInfo m = Info(b).Find(i.Value.Value, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + i.Value.Value + " couldn't be called.");
                else Invoke(b, m, null);
            }
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            doomed.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var go = obj as GameObject;
            if (go == null) { RemoveComponent((Component)obj); return; }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    if (active && b.enabled) Call(b, Info(b).OnDisable);
                    Call(b, Info(b).OnDestroy);
                }
                c.Removed();
                c.destroyed = true;
            }
            routines.RemoveAll(r => { if (r.owner.gameObject == go) r.done = true; return r.done; });
            if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
            go.destroyed = true;
        }

        static void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour b && b.awoken)
            {
                if (b.enabled && b.gameObject.activeInHierarchy) Call(b, Info(b).OnDisable);
                Call(b, Info(b).OnDestroy);
                StopRoutines(b, null);
            }
            c.Removed();
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy;
            try
            {
                copy = Clone(source, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                }
            }
            finally { building = wasBuilding; }
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            copy.transform.localScale = source.transform.lossyScale;
            if (!building) AwakenTree(copy);
            return map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name + "(Clone)", typeof(RectTransform)) : new GameObject(source.name + "(Clone)");
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.self = source.self;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyFrom(source.transform);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = n;
                copy.Attach(n);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = Clone(child.gameObject, map);
                cc.name = child.gameObject.name;
                cc.transform.parentT = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour && from.GetType().Assembly != typeof(Engine).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Public fields are copied here even when they are readonly, whereas Unity's
                    // serializer skips readonly fields.
                    if (script && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null)) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference, such as a plain serializable class or a dictionary, is shared
            // with the source here. Unity's serializer instead gives the clone its own copies of
            // serializable class values and doesn't copy dictionaries.
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This is the fixed frame length here. In Unity it is the real time the last frame took.
        /// </summary>
        public static float unscaledDeltaTime { get { return Engine.FrameLength; } }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Application
    {
        /// <summary>
        /// Always true here, unlike Unity, where it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static void Quit() { Engine.QuitRequested = true; PlayerPrefs.Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
