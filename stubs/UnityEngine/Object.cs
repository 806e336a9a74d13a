// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform), written from what the game's scripts call. It keeps a scene of
// GameObjects that FrameLoop runs; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A scene of GameObjects kept in FrameLoop.objects: constructing one registers it, Destroy
    /// queues it for the frame's end, and a destroyed object tests false and equals null.
    /// </summary>
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>As in Unity, a destroyed object tests false and compares equal to null.</summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Copies a GameObject with its children and components; Awake runs on the copies.</summary>
        public static Object Instantiate(Object original)
        {
            // Any original that is not a GameObject, a component included, throws here, unlike
            // Unity, which clones a component's GameObject and returns the matching component.
            GameObject go = original as GameObject;
            if (go == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject copy = go.Clone(null);
            copy.name = go.name + "(Clone)";
            copy.AwakeAll();
            return copy;
        }

        /// <summary>Destroys a GameObject or a component at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            FrameLoop.MarkForDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// A plain field takes any string, unlike Unity, whose tag setter throws for a tag not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        internal bool persistent;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
            FrameLoop.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>Activating an object runs the Awake that its behaviours missed while inactive.</summary>
        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy)
                AwakeAll();
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
                FrameLoop.Awake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            // Inactive children are searched too, unlike Unity, whose call without arguments skips
            // inactive objects.
            List<T> found = components.OfType<T>().ToList();
            foreach (Transform child in transform.children)
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            return found.ToArray();
        }

        /// <summary>Calls the named method on every behaviour of this object, as physics and messages do.</summary>
        public void SendMessage(string methodName, object value)
        {
            // An object with no such method passes silently, unlike Unity, which logs an error
            // when nothing receives the message.
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                FrameLoop.Call(behaviour, methodName, value);
        }

        internal void AwakeAll()
        {
            foreach (Component component in components.ToList())
                FrameLoop.Awake(component);
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelf)
                    child.gameObject.AwakeAll();
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            foreach (Component component in components.Skip(1))
                copy.components.Add(component.CloneFor(copy));
            foreach (Transform child in transform.children)
                child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal virtual Component CloneFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal List<Coroutine> coroutines = new List<Coroutine>();
        internal List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        /// <summary>Runs the routine up to its first yield now; FrameLoop resumes it each frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            FrameLoop.Resume(this, coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutine((IEnumerator)FrameLoop.Call(this, methodName, value));
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in coroutines)
                coroutine.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            invokes.Add(new KeyValuePair<string, float>(methodName, FrameLoop.time + time));
        }

        public bool IsInvoking(string methodName)
        {
            return invokes.Any(invoke => invoke.Key == methodName);
        }

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CloneFor(owner);
            copy.awoken = copy.started = false;
            copy.coroutines = new List<Coroutine>();
            copy.invokes = new List<KeyValuePair<string, float>>();
            return copy;
        }
    }

    /// <summary>Position and rotation: the world values are the parent's plus the local ones.</summary>
    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        /// <summary>Keeps the world position and rotation, as Unity does.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldAngles = eulerAngles;
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = newParent;
            if (_parent != null)
                _parent.children.Add(this);
            position = worldPosition;
            eulerAngles = worldAngles;
        }

        public Vector3 position
        {
            // Parent rotation and scale are ignored here: positions add as vectors and angles add
            // per axis, where Unity rotates and scales the local values.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 eulerAngles
        {
            get { return _parent == null ? localEulerAngles : _parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }

        public Transform Find(string childName)
        {
            // Only a direct child's exact name matches, unlike Unity, which also takes a
            // slash-separated path.
            return children.FirstOrDefault(child => child.gameObject.name == childName);
        }
    }
}
