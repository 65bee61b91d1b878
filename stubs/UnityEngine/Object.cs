// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): only the members that the game's scripts call, with
// Unity's behaviour where the scripts rely on it. Not the engine: see Engine.cs for the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool Destroyed;
        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.Destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, position);
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Here a child object makes its whole hierarchy persist by marking its root. Unity
            // honours DontDestroyOnLoad only for root objects and their components, and warns when
            // it is called on anything else.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.Persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Find<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Find<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool IsAsset;
        internal bool Persistent;
        internal bool WasActive;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.Register(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            Engine.RefreshActive(this);
        }

        /// <summary>
        /// A tag that was never defined just compares false here, whereas Unity reports an error
        /// for an undefined tag.
        /// </summary>
        public bool CompareTag(string value)
        {
            return tag == value;
        }

        internal void SetActiveRaw(bool value)
        {
            _activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        internal void Attach(Component component)
        {
            component.Owner = this;
            Components.Add(component);
        }

        /// <summary>This object and its descendants, parents first; inactive children only when asked.</summary>
        internal IEnumerable<GameObject> Tree(bool includeInactive = true)
        {
            yield return this;
            foreach (Transform child in transform.Children.ToList())
                if (includeInactive || child.gameObject.activeSelf)
                    foreach (GameObject go in child.gameObject.Tree(includeInactive))
                        yield return go;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject Owner;
        [NonSerialized] internal bool Awoken;
        [NonSerialized] internal bool Started;
        [NonSerialized] internal bool EnableSent;

        public GameObject gameObject => Owner;
        public Transform transform => Owner.transform;

        public override string name
        {
            get { return Owner.name; }
            set { Owner.name = value; }
        }

        public string tag
        {
            get { return Owner.tag; }
            set { Owner.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return Owner.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return Owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Owner.Tree(false).SelectMany(go => go.Components.OfType<T>()).ToArray();
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && Owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.CancelInvoke(this, methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Engine.FindMessage(GetType(), methodName, 0).Invoke(this, null);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal string Name;
        internal double ResumeTime;
        internal int ResumeFrame;
        internal bool Stopped;
    }

    /// <summary>
    /// Position and scale in a hierarchy. Rotation is not modelled: the game only uses
    /// Quaternion.identity.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal readonly List<Transform> Children = new List<Transform>();
        [NonSerialized] private Transform _parent;
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Transform root => _parent == null ? this : _parent.root;

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition); }
            set { _localPosition = _parent == null ? value : Vector3.Unscale(value - _parent.position, _parent.lossyScale); }
        }

        /// <summary>Keeps the world position and scale, as Unity's SetParent does by default.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            if (_parent != null)
                _parent.Children.Remove(this);
            _parent = newParent;
            if (newParent != null)
            {
                newParent.Children.Add(this);
                _localScale = Vector3.Unscale(worldScale, newParent.lossyScale);
            }
            else
            {
                _localScale = worldScale;
            }
            position = worldPosition;
            Engine.RefreshActive(gameObject);
        }

        internal void SetParentRaw(Transform newParent)
        {
            _parent = newParent;
            newParent.Children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// In this stub, anchoredPosition is a plain stored value that never moves position or
        /// localPosition. In Unity, setting it moves the transform relative to its anchors.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
    }
}
