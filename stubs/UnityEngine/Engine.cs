// Stand-in for the Unity engine's player loop: scenes, waking scripts, frames, Invoke, coroutines, cloning and
// destroying objects. Engine is the host's side (not Unity API): the start registers scene builders and drives time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly 1/60 s, so Time.deltaTime never changes here; in Unity it is
        /// the measured length of the last frame and varies.
        /// </summary>
        internal const float dt = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object owner, float due, Action act)> scheduled = new List<(Object, float, Action)>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int suspend, frame, pendingLoad = -1;
        static bool inStep;
        internal static float time;
        internal static bool mouseDown;

        /// <summary>Raised once a frame after every script's Update (tweens run here).</summary>
        internal static event Action FrameUpdated;
        /// <summary>Raised when the scene's objects are about to go.</summary>
        internal static event Action SceneUnloading;

        /// <summary>Where the lines of what a player would see or hear go.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static void Log(string line) => Output?.Invoke(line);

        public static void AddScene(int index, Action build) => builders[index] = build;
        public static void LoadFirstScene() => Load(0);

        /// <summary>PlayerPrefs are read from and written through to this file.</summary>
        public static string PrefsFile { get => PlayerPrefs.file; set => PlayerPrefs.Open(value); }

        public static void Advance(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60); i < n; i++)
            {
                Step();
            }
        }

        /// <summary>Mouse button 0 is down in the next frame.</summary>
        public static void Tap() => mouseDown = true;

        /// <summary>Makes a hierarchy built by a scene builder an asset: out of the scene, cloned by Instantiate.</summary>
        public static void Prefab(GameObject root)
        {
            foreach (var g in Subtree(root))
            {
                g.isPrefab = true;
                objects.Remove(g);
                components.RemoveAll(c => c.gameObject == g);
            }
        }

        /// <summary>An empty world for a test: no scene, no prefs, time 0.</summary>
        public static void Reset()
        {
            Unload();
            PlayerPrefs.Open(null);
            frame = 0;
            time = 0;
            mouseDown = false;
            pendingLoad = -1;
        }

        internal static void RequestLoad(int index)
        {
            if (inStep)
            {
                pendingLoad = index;
            }
            else
            {
                Load(index);
            }
        }

        static void Load(int index)
        {
            Unload();
            suspend++;
            try
            {
                builders[index]();
            }
            finally
            {
                suspend--;
            }
            foreach (var g in objects.ToList())
            {
                Sync(g, false);
            }
        }

        static void Unload()
        {
            SceneUnloading?.Invoke();
            foreach (var c in components.Where(c => c.enabledCalled).ToList())
            {
                c.enabledCalled = false;
                Send(c, "OnDisable");
            }
            // Unload itself sends scripts OnDisable but no OnDestroy, while Unity sends OnDestroy
            // to each script of a scene that goes.
            objects.ForEach(g => g.destroyed = true);
            components.ForEach(c => c.destroyed = true);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            scheduled.Clear();
            pendingDestroy.Clear();
            Physics2D.touching.Clear();
        }

        static void Step()
        {
            frame++;
            time = frame * dt;
            inStep = true;
            foreach (var c in components.ToList())
            {
                if (c is MonoBehaviour && !c.destroyed && c.enabledCalled && !c.started)
                {
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator routine)
                    {
                        StartCoroutine((MonoBehaviour)c, routine);
                    }
                }
            }
            Physics2D.Step();
            foreach (var c in components.ToList())
            {
                if (c is MonoBehaviour && !c.destroyed && c.started && c.enabledCalled)
                {
                    // No LateUpdate pass follows this loop, while Unity calls LateUpdate on each
                    // enabled script after all Updates of the frame.
                    Send(c, "Update");
                }
            }
            mouseDown = false;
            Guard(() => FrameUpdated?.Invoke());
            foreach (var s in scheduled.Where(s => s.due <= time + 1e-4f).OrderBy(s => s.due).ToList())
            {
                scheduled.Remove(s);
                if (s.owner is null || !s.owner.destroyed)
                {
                    Guard(s.act);
                }
            }
            foreach (var co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                }
                else if (coroutines.Contains(co) && frame >= co.resumeFrame && time >= co.resumeAt - 1e-4f)
                {
                    Resume(co);
                }
            }
            while (pendingDestroy.Count > 0)
            {
                var obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
            inStep = false;
            if (pendingLoad >= 0)
            {
                int index = pendingLoad;
                pendingLoad = -1;
                Load(index);
            }
        }

        internal static void Schedule(Object owner, float delay, Action act) => scheduled.Add((owner, time + delay, act));

        internal static IEnumerable<GameObject> Subtree(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
            {
                foreach (var g in Subtree(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        /// <summary>
        /// Brings the scripts of an object (and its children) in line with its state: Awake when first active,
        /// OnEnable when it becomes active and enabled, OnDisable when it stops being so.
        /// </summary>
        internal static void Sync(GameObject go, bool subtree)
        {
            if (suspend > 0 || go.isPrefab || go.destroyed || go.transform is null)
            {
                return;
            }
            foreach (var g in subtree ? Subtree(go).ToList() : new List<GameObject> { go })
            {
                foreach (var c in g.components.ToList())
                {
                    if (c.destroyed || g.destroyed)
                    {
                        continue;
                    }
                    if (g.activeInHierarchy && !c.awoken)
                    {
                        c.awoken = true;
                        Send(c, "Awake");
                    }
                    bool enabled = g.activeInHierarchy && !c.destroyed && (!(c is Behaviour b) || b.enabled);
                    if (enabled && !c.enabledCalled)
                    {
                        c.enabledCalled = true;
                        Send(c, "OnEnable");
                    }
                    else if (!enabled && c.enabledCalled)
                    {
                        c.enabledCalled = false;
                        Send(c, "OnDisable");
                    }
                }
            }
        }

        /// <summary>
        /// Calls a script's method by name, private ones included, as the engine does for its messages. An exception
        /// is written as a line and the frame goes on, as in Unity.
        /// </summary>
        internal static object Send(Component target, string method, params object[] args)
        {
            if (!(target is MonoBehaviour))
            {
                return null;
            }
            var m = FindMethod(target.GetType(), method, args.Length);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (!methods.TryGetValue((type, name, argc), out var found))
            {
                for (var t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argc);
                }
                methods[(type, name, argc)] = found;
            }
            return found;
        }

        internal static void Guard(Action act)
        {
            try
            {
                act();
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        static void LogException(Exception e)
        {
            var where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Log("[exception] " + e.GetType().Name + ": " + e.Message + " " + where);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Resume(co);
            return co;
        }

        static void Resume(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            co.resumeFrame = frame + 1;
            // Only WaitForSeconds delays a coroutine here; any other yielded value, a Coroutine or
            // IEnumerator included, resumes it next frame, whereas Unity waits for a yielded
            // coroutine to finish first.
            co.resumeAt = co.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null)
            {
                return;
            }
            if (t > 0)
            {
                Schedule(null, t, () => Destroy(obj, 0));
            }
            else if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = Subtree(go).ToList();
                foreach (var c in all.SelectMany(g => g.components).Where(c => c.enabledCalled).ToList())
                {
                    c.enabledCalled = false;
                    Send(c, "OnDisable");
                }
                foreach (var g in all)
                {
                    // The subtree is flagged as destroyed right after OnDisable with no OnDestroy
                    // sent, while Unity calls OnDestroy on each script of a destroyed object.
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c.enabledCalled)
                {
                    c.enabledCalled = false;
                    Send(c, "OnDisable");
                }
                // No OnDestroy is sent to a destroyed script here either, unlike Unity.
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                // A Transform ends up here and is only flagged as destroyed while its object
                // stays, whereas Unity refuses to destroy a Transform and logs an error.
                obj.destroyed = true;
            }
        }

        /// <summary>
        /// Instantiate as Unity clones: new components whose serialized fields are copied, references inside the
        /// cloned hierarchy pointing at the clone; the clone wakes at once.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            var srcRoot = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            suspend++;
            GameObject root;
            try
            {
                root = CloneObject(srcRoot, null, map);
                root.name = srcRoot.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
                if (parent != null)
                {
                    root.transform.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    root.transform.position = position.Value;
                    root.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                suspend--;
            }
            Sync(root, true);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            map[src] = g;
            map[src.transform] = g.transform;
            g.tag = src.tag;
            g.activeSelfField = src.activeSelfField;
            if (parent != null)
            {
                g.transform.SetParent(parent, false);
            }
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                map[c] = g.AddComponent(c.GetType());
            }
            if (src.transform is RectTransform rt)
            {
                ((RectTransform)g.transform).sizeDelta = rt.sizeDelta;
            }
            foreach (var child in src.transform.children)
            {
                CloneObject(child.gameObject, g.transform, map);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                f.SetValue(dst, MapValue(f.GetValue(src), map, depth));
            }
        }

        static object MapValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v is null || v is string || v.GetType().IsValueType)
            {
                return v;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out var m) ? m : o;
            }
            if (v is Array a)
            {
                var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(MapValue(a.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list)
                {
                    copy.Add(MapValue(item, map, depth));
                }
                return copy;
            }
            if (depth > 10)
            {
                return null;
            }
            var clone = NewInstance(v.GetType());
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }

        internal static object NewInstance(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>
        /// Unity's rule: instance fields that are public or [SerializeField], of a type it can keep.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && CanSerialize(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static bool CanSerialize(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return CanSerialize(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType);
        }
    }

    public static class Time
    {
        public static float deltaTime => Engine.dt;
        public static float time => Engine.time;
    }

    public static class Input
    {
        /// <summary>
        /// Only button 0 can read true, and only in the frame after Engine.Tap, since Step clears
        /// the flag after Update; Unity reports every mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.mouseDown;
    }

    public static class Application
    {
        /// <summary>
        /// Stored and ignored: frames always advance by 1/60 s whatever is set, unlike Unity, where
        /// this sets the frame rate the player aims for.
        /// </summary>
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only writes a line and the program keeps running, while Unity's Application.Quit closes
        /// the player.
        /// </summary>
        public static void Quit() => Engine.Log("[app] quit");
        /// <summary>
        /// Writes the address as a line instead of opening it, as Unity's OpenURL would.
        /// </summary>
        public static void OpenURL(string url) => Engine.Log("[url] " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log("[debug] " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys the scene and lays it out again; from a script this happens at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
    }
}
