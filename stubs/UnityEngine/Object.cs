// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, as far as the game's scripts use them. Engine.cs runs their messages frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Engine.Clone(original); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj != null) Engine.ScheduleDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true, keep, isPrefab;
        private readonly Transform transform_;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform_ = new Transform();
            transform_.go = this;
            components.Add(transform_);
            Engine.all.Add(this);
        }

        public Transform transform { get { return transform_; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get { return activeSelf_ && !isPrefab && !destroyed && (transform_.parent_ == null || transform_.parent_.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } }

        public void SetActive(bool value) { Engine.ChangeActive(this, () => activeSelf_ = value); }

        public void SetActiveRecursively(bool value)
        {
            Engine.ChangeActive(this, () => { foreach (Transform t in transform_.Subtree()) t.gameObject.activeSelf_ = value; });
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.go = this;
            components.Add(c);
            if (activeInHierarchy && !Engine.loading) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return components.FirstOrDefault(c => c is T && !c.destroyed) as T;
        }

        public T GetComponentInChildren<T>() where T : class
        {
            foreach (Transform t in transform_.Subtree())
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            if (!Engine.Send(this, methodName, null)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Compares the whole name only, so a path of names joined by slashes never matches,
            // unlike Unity, which follows such a path down the hierarchy.
            return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public Renderer renderer { get { return go.GetComponent<Renderer>(); } }
        public Camera camera { get { return go.GetComponent<Camera>(); } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : class { return go.GetComponentInChildren<T>(); }
    }

    /// <summary>
    /// Keeps only local position and scale, with no rotation as Unity's Transform has. Position and
    /// lossyScale come from offsetting and scaling through the parents alone, so forward always
    /// stays (0, 0, 1).
    /// </summary>
    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parent_; }
            set
            {
                // Like the engine, re-parenting keeps the world position and scale.
                Vector3 worldPosition = position, worldScale = lossyScale;
                Engine.ChangeActive(gameObject, () =>
                {
                    if (parent_ != null) parent_.children.Remove(this);
                    parent_ = value;
                    if (value != null) value.children.Add(this);
                });
                position = worldPosition;
                Vector3 ps = value == null ? new Vector3(1, 1, 1) : value.lossyScale;
                localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
        }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.position + Vector3.Scale(parent_.lossyScale, localPosition); }
            set
            {
                if (parent_ == null) { localPosition = value; return; }
                Vector3 d = value - parent_.position, s = parent_.lossyScale;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        public Vector3 lossyScale { get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); } }
        public Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public void Translate(Vector3 translation) { position = position + translation; }

        internal IEnumerable<Transform> Subtree()
        {
            yield return this;
            foreach (Transform child in children.ToList())
                foreach (Transform t in child.Subtree()) yield return t;
        }

        private static float Div(float a, float b) { return b == 0 ? a : a / b; }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;

        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (gameObject.activeInHierarchy) Engine.Call(this as MonoBehaviour, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal string name;
        internal MonoBehaviour owner;
        internal double resumeAt;
        internal int frame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started;

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Engine.Call(this, methodName, value) as IEnumerator;
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.coroutines.RemoveAll(c => c.owner == this && c.name == methodName); }
    }
}
