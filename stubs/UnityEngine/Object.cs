// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    /// <summary>
    /// Equality is not overridden here, so a reference to a destroyed object still compares unequal
    /// to null, unlike Unity's Object.
    /// </summary>
    public class Object
    {
        private string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Cloner.Clone(original, parent, out GameObject root);
            root.transform.position = position;
            root.transform.rotation = rotation;
            root.Activate(original is GameObject g ? g.activeSelf : ((Component)(Object)original).gameObject.activeSelf);
            return clone;
        }

        /// <summary>
        /// Here only a GameObject is handled, and at once: destroying a component does nothing, and
        /// no OnDisable or OnDestroy is sent. Unity also removes components, defers destruction to
        /// the end of the frame and sends both messages.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.Detach();
                go.Destroyed();
            }
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string value) => tag == value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
            if (c is MonoBehaviour m && activeInHierarchy) Engine.Wake(m);
            return c;
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) ActiveChanged(!was);
        }

        // Sets activeSelf of a freshly built object, with the messages that follow if it comes alive.
        internal void Activate(bool value)
        {
            active = false;
            SetActive(value);
        }

        /// <summary>
        /// Here deactivation only stops coroutines, while Unity also sends OnDisable to each
        /// enabled behaviour.
        /// </summary>
        private void ActiveChanged(bool nowActive)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour m)
                {
                    if (nowActive && activeInHierarchy) Engine.Wake(m);
                    else if (!nowActive) Engine.StopCoroutines(m);
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) child.gameObject.ActiveChanged(nowActive);
            }
        }

        internal void Destroyed()
        {
            foreach (Component c in components)
            {
                Engine.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour m) Engine.StopCoroutines(m, true);
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Destroyed();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject ownerObject;
        [NonSerialized] internal bool destroyed;
        public GameObject gameObject { get => ownerObject; internal set => ownerObject = value; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// Here inactive children are searched too, while Unity's parameterless
        /// GetComponentsInChildren skips components on inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found)
        {
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children) Collect(child, found);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Here this is a plain field, so setting it sends no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal object waiting;
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) =>
            Engine.StartCoroutine(this, (IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName);

        public void StopCoroutine(string methodName) => Engine.coroutines.FindAll(c => c.owner == this && c.methodName == methodName).ForEach(c => c.done = true);
        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.FindAll(c => c.owner == this && c.routine == routine).ForEach(c => c.done = true);
    }

    public class Transform : Component
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value); }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set => localPosition = parent == null ? value : Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale);
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            Detach();
            Attach(newParent);
            position = worldPosition;
            rotation = worldRotation;
            localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
        }

        internal void Attach(Transform newParent)
        {
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal void Detach()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        private static Vector3 Divide(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0f ? v.x : v.x / s.x, s.y == 0f ? v.y : v.y / s.y, s.z == 0f ? v.z : v.z / s.z);
    }
}
