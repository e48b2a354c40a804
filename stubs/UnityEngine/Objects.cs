// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform): only what the game's scripts use, driven by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] string _name;

        public virtual string name { get => _name; set => _name = value; }

        internal virtual bool _dead => _destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._dead, bNull = b is null || b._dead;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o._dead;
        public override bool Equals(object o) => o is Object x && this == x;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Gives just the name, unlike Unity, which adds the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj, float t = 0) => PlayerLoop._destroy(obj, t);

        public static T Instantiate<T>(T original) where T : Object => (T)PlayerLoop._instantiate(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)PlayerLoop._instantiate(original, position, rotation);

        public static T[] FindObjectsOfType<T>() where T : Object =>
            PlayerLoop._live().SelectMany(g => g._components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _active = true;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (var type in components.Where(t => t != typeof(RectTransform))) AddComponent(type);
        }

        internal GameObject(string name, bool rect, bool adopt = true)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform._gameObject = this;
            _components.Add(transform);
            if (adopt) PlayerLoop._scene.roots.Add(this);
        }

        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);
        internal Scene _sceneOf => transform.root.gameObject is var r && PlayerLoop._scene.roots.Contains(r) ? PlayerLoop._scene : null;
        internal bool _live => !_destroyed && activeInHierarchy && _sceneOf != null;

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool was = _live;
            _active = value;
            if (!was && _live) PlayerLoop._awake(this);
            if (was && !_live) PlayerLoop._stopCoroutines(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (_live && !PlayerLoop._building) PlayerLoop._awake(c);
            return c;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            _subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() =>
            _subtree().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<T>()).ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t._parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c && c != null) return c;
            return default;
        }

        internal IEnumerable<GameObject> _subtree()
        {
            yield return this;
            foreach (var child in transform._children.ToList())
                foreach (var g in child.gameObject._subtree()) yield return g;
        }

        public void SendMessage(string methodName) => _send(methodName, null, false);
        public void SendMessage(string methodName, object value) => _send(methodName, value, true);

        void _send(string methodName, object value, bool hasValue)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var mb in _components.OfType<MonoBehaviour>().ToList())
            {
                var m = PlayerLoop._method(mb.GetType(), methodName);
                if (m == null) continue;
                received = true;
                var ps = m.GetParameters();
                if (ps.Length == 0) PlayerLoop._call(mb, m);
                else if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    PlayerLoop._call(mb, m, value);
                else
                    Debug.LogError($"Failed to call function {methodName} of class {mb.GetType().Name}: the message's value does not fit its parameter");
            }
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name) => PlayerLoop._live().FirstOrDefault(g => g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop._live().FirstOrDefault(g => g.tag == tag);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop._live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public override string name { get => _gameObject.name; set => _gameObject.name = value; }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        internal override bool _dead => _destroyed || _gameObject._destroyed;

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && !_dead && _gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _started;

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop._startCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null) =>
            PlayerLoop._startCoroutine(this, (IEnumerator)PlayerLoop._method(GetType(), methodName).Invoke(this, value == null ? null : new[] { value }), methodName);

        public void StopCoroutine(string methodName) => PlayerLoop._coroutines.ForEach(c => c.done |= c.owner == this && c.name == methodName);

        public void StopAllCoroutines() => PlayerLoop._coroutines.ForEach(c => c.done |= c.owner == this);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// World position is the parent's position plus localPosition, ignoring parent rotation and
        /// scale, unlike Unity, which applies both.
        /// </summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            // The value is stored as localRotation even under a rotated parent, unlike Unity,
            // which converts it into the parent's space.
            set => localRotation = value;
        }

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform newParent)
        {
            var world = position;
            var roots = PlayerLoop._scene.roots;
            if (_parent != null) _parent._children.Remove(this);
            else roots.Remove(gameObject);
            _parent = newParent;
            if (newParent != null) newParent._children.Add(this);
            else roots.Add(gameObject);
            position = world;
        }

        /// <summary>
        /// Adds the offset to localPosition without turning it by the object's rotation, unlike
        /// Unity, whose default moves along the object's own axes.
        /// </summary>
        public void Translate(float x, float y, float z) => localPosition += new Vector3(x, y, z);
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Always centred from sizeDelta alone, unlike Unity, where anchors and pivot change the
        /// rect.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }
}
