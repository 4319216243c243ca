// Stand-in for the Unity engine's player loop: it sends the scripts' messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnGUI, OnDisable), runs coroutines and Invokes on scaled time, clones objects for
// Instantiate, destroys objects and loads scenes. The host (example/) drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame advances by this fixed step times Time.timeScale, whereas Unity's deltaTime
        /// follows the real time the frame took.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static bool loading;
        internal static double now;
        internal static int frameCount;
        internal static string pendingLevel;

        // Set by the host: builds the named scene's objects when a level loads.
        public static Action<string> SceneBuilder;
        public static string[] Levels = new string[0];
        // What OnGUI drew in the last frame, and the host's pending IMGUI click and typed text.
        public static readonly List<string> GuiLog = new List<string>();
        public static string ClickText, TypedText;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        // Every object of the running scene, inactive ones included, in hierarchy order.
        public static IEnumerable<GameObject> Live()
        {
            return all.Where(g => !g.destroyed && !g.isPrefab && g.transform.parent_ == null).ToList()
                .SelectMany(g => g.transform.Subtree().Select(t => t.gameObject));
        }

        // Marks a hierarchy built by the host as a prefab: it never runs, and Instantiate copies it.
        public static void MakePrefab(GameObject root)
        {
            foreach (Transform t in root.transform.Subtree()) t.gameObject.isPrefab = true;
        }

        public static void LoadFirstLevel(string name)
        {
            pendingLevel = name;
            DoLoad();
        }

        public static void SetInput(bool held, bool down, Vector3 position)
        {
            Input.mouseHeld = held;
            Input.mouseDown = down;
            Input.mousePos = position;
        }

        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }
        public static void PressButton(string button) { Input.buttons.Add(button); }

        // Sends a message to every script on the object; true when one of them has the method.
        public static bool Send(GameObject go, string message, object value)
        {
            bool found = false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (Method(mb.GetType(), message) == null) continue;
                found = true;
                Call(mb, message, value);
            }
            return found;
        }

        public static void SendToAll(string message, object value)
        {
            foreach (MonoBehaviour mb in Runnable()) Call(mb, message, value);
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            RunStarts();
            foreach (MonoBehaviour mb in Runnable()) if (mb.started && Runs(mb)) Call(mb, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!coroutines.Contains(c)) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.frame != frameCount && now >= c.resumeAt - 1e-6) Step(c);
            }
            foreach (Invocation i in invokes.ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.owner == null) { invokes.Remove(i); continue; }
                if (now < i.due - 1e-6) continue;
                if (i.repeat < 0) invokes.Remove(i); else i.due += i.repeat;
                Call(i.owner, i.method);
            }
            foreach (MonoBehaviour mb in Runnable()) if (mb.started && Runs(mb)) Call(mb, "LateUpdate");
            GuiLog.Clear();
            foreach (MonoBehaviour mb in Runnable()) if (Runs(mb)) Call(mb, "OnGUI");
            ClickText = TypedText = null;
            Input.mouseDown = false;
            Input.axes.Clear();
            Input.buttons.Clear();
            foreach (KeyValuePair<Object, double> d in doomed.ToList())
            {
                if (now < d.Value - 1e-6) continue;
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingLevel != null) DoLoad();
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                List<MonoBehaviour> pending = Runnable().Where(mb => !mb.started).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.started || !Runs(mb)) continue;
                    mb.started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null) StartCoroutine(mb, routine, "Start");
                }
            }
        }

        private static List<MonoBehaviour> Runnable()
        {
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(Runs).ToList();
        }

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled_ && mb.gameObject.activeInHierarchy;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            methods[key] = found;
            return found;
        }

        // Calls a script's method by name, as the engine's messages do; an exception is logged, not thrown.
        internal static object Call(MonoBehaviour mb, string name, object value = null)
        {
            if (mb == null) return null;
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception in " + mb.GetType().Name + "." + name + ": " + e.InnerException);
                return null;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { routine = routine, name = name, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception in coroutine " + c.name + ": " + e);
                coroutines.Remove(c);
                return;
            }
            // Only WaitForSeconds delays a coroutine here. Any other yielded value, a nested
            // coroutine included, resumes it on the next frame, whereas Unity waits for a yielded
            // coroutine to finish.
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.frame = frameCount;
            c.resumeAt = wait == null ? 0 : now + wait.seconds;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = now + time, repeat = repeat });
        }

        // Fires Awake/OnEnable or OnDisable for each object whose active state the change flips.
        internal static void ChangeActive(GameObject root, Action change)
        {
            List<GameObject> subtree = root.transform.Subtree().Select(t => t.gameObject).ToList();
            List<bool> before = subtree.Select(g => g.activeInHierarchy).ToList();
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                GameObject g = subtree[i];
                if (g.activeInHierarchy == before[i]) continue;
                if (g.activeInHierarchy) { if (!loading) AwakenObject(g); }
                else Disable(g);
            }
        }

        private static void AwakenObject(GameObject g)
        {
            foreach (Component c in g.components.ToList()) Awaken(c);
        }

        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed) return;
            if (!mb.awakened)
            {
                mb.awakened = true;
                Call(mb, "Awake");
            }
            if (mb.enabled_ && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        private static void Disable(GameObject g)
        {
            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awakened && mb.enabled_) Call(mb, "OnDisable");
                coroutines.RemoveAll(c => c.owner == mb);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            doomed.Add(new KeyValuePair<Object, double>(obj, now + delay));
        }

        /// <summary>
        /// Scripts get OnDisable here but no OnDestroy, which Unity also sends to destroyed scripts
        /// whose object had been active.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                List<Transform> subtree = go.transform.Subtree().ToList();
                foreach (Transform t in subtree) if (t.gameObject.activeInHierarchy) Disable(t.gameObject);
                if (go.transform.parent_ != null) go.transform.parent_.children.Remove(go.transform);
                foreach (Transform t in subtree)
                {
                    t.gameObject.destroyed = true;
                    foreach (Component c in t.gameObject.components) c.destroyed = true;
                    all.Remove(t.gameObject);
                }
            }
            else if (comp != null && !(comp is Transform))
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && mb.awakened && mb.enabled_ && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        private static void DoLoad()
        {
            string name = pendingLevel;
            // As in the engine, an object goes with its root: only roots kept by DontDestroyOnLoad survive.
            foreach (GameObject g in all.ToList())
                if (!g.destroyed && g.transform.parent_ == null && !g.keep) DestroyNow(g);
            doomed.RemoveAll(d => d.Key.destroyed);
            Application.loadedLevelName = name;
            Application.loadedLevel = Array.IndexOf(Levels, name);
            loading = true;
            try { SceneBuilder(name); }
            finally { loading = false; }
            pendingLevel = null;
            foreach (GameObject g in Live().ToList())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToList())
                        if (c is MonoBehaviour && !((MonoBehaviour)c).awakened) Awaken(c);
        }

        // Instantiate: copies the whole hierarchy, its scripts' fields, and re-points references into the copy.
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = source.transform.position;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                // Every instance field declared below MonoBehaviour, Behaviour or Component is
                // copied, private and non-serialized ones included, whereas Unity's Instantiate
                // copies only serialized fields. Readonly fields keep what the constructor set.
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                if (pair.Key is Behaviour) ((Behaviour)pair.Value).enabled_ = ((Behaviour)pair.Key).enabled_;
            }
            loading = wasLoading;
            if (!loading)
                foreach (Transform t in root.transform.Subtree().ToList())
                    if (t.gameObject.activeInHierarchy) AwakenObject(t.gameObject);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name);
            g.tag = source.tag;
            g.activeSelf_ = source.activeSelf_;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localScale = source.transform.localScale;
            if (parent != null)
            {
                g.transform.parent_ = parent;
                parent.children.Add(g.transform);
            }
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, g.transform, map);
            return g;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj;
            // Each Material reference gets a new Material of its own, whereas Unity's Instantiate
            // keeps referring to the same material.
            if (value is Material) return new Material((Material)value);
            if ((obj = value as Object) != null) return map.TryGetValue(obj, out Object copy) ? copy : value;
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Other values, such as lists or arrays of plain types and instances of ordinary
            // classes, stay shared between the original and the copy, whereas Unity gives the copy
            // its own serialized copy.
            return value;
        }
    }
}
