// Stand-in for the Unity engine's player loop: the one host-facing class. The host (examples/Play and
// the tests) registers scene builders, loads a scene, steps frames and gives input, contacts and app
// events; the life cycle, coroutines, Destroy, Instantiate and scene loads run here as Unity runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal class Scene
    {
        public readonly List<GameObject> roots = new List<GameObject>();
        public readonly HashSet<(BoxCollider2D, GameObject)> inside = new HashSet<(BoxCollider2D, GameObject)>();
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public static class PlayerLoop
    {
        public static Action<string> Print = Console.WriteLine;
        public static string DataPath = ".";
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static float Step = 0.02f;
        public static bool QuitRequested;
        public static readonly Dictionary<string, Object> Resources = new Dictionary<string, Object>();

        static readonly Dictionary<int, (string name, Action build)> _builders = new Dictionary<int, (string, Action)>();
        internal static Scene _scene = new Scene();
        internal static bool _building;
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> _destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static object _pendingScene;
        internal static int _frame;
        internal static bool _mouseDown;
        internal static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        internal static readonly List<AudioSource> _playing = new List<AudioSource>();

        public static string SceneName { get; private set; }

        public static void Register(int index, string name, Action build) => _builders[index] = (name, build);

        /// <summary>Starts a run: the data folder's prefs are read, the generator seeded, scene 0 built.</summary>
        public static void Start(string dataPath, int seed)
        {
            DataPath = dataPath;
            Directory.CreateDirectory(dataPath);
            PlayerPrefs._read();
            Random._generator = new System.Random(seed);
            Time.timeScale = 1;
            Time.time = 0;
            QuitRequested = false;
            _load(0);
        }

        /// <summary>Takes a GameObject out of the scene: a prefab, seen by no find and no callback until copied.</summary>
        public static GameObject Prefab(GameObject go)
        {
            _scene.roots.Remove(go);
            return go;
        }

        public static void Frame()
        {
            _frame++;
            // Every frame advances time by the fixed Step scaled by timeScale, 0.02 seconds at
            // scale 1, whereas Unity's deltaTime is the measured length of the last frame.
            Time.deltaTime = Step * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var mb in _behaviours().Where(b => b.enabled && !b._started).ToList())
            {
                if (!mb._gameObject._live || !mb.enabled) continue;
                mb._started = true;
                _callback(mb, "Start");
            }
            foreach (var mb in _behaviours().Where(b => b.enabled && b._started).ToList())
                if (mb._gameObject._live && mb.enabled) _callback(mb, "Update");
            // Trigger callbacks from _overlaps come after every Update of the frame, unlike Unity,
            // which runs its physics step and OnTriggerEnter2D before Update.
            _overlaps();
            foreach (var c in _coroutines.ToList())
            {
                if (c.done || c.frame == _frame) continue;
                if (!c.owner._gameObject._live) { c.done = true; continue; }
                bool ready = c.wait switch
                {
                    WaitForSeconds _ => Time.time >= c.until - 1e-4f,
                    WaitUntil w => w._predicate(),
                    _ => true
                };
                if (ready) _advance(c);
            }
            _coroutines.RemoveAll(c => c.done);
            // Every source in _playing is marked as not playing at the end of the frame, while
            // Unity's isPlaying stays true as long as the clip lasts.
            _playing.ForEach(a => a.isPlaying = false);
            _playing.Clear();
            foreach (var d in _destroys.Where(d => d.at <= Time.time + 1e-4f).ToList())
            {
                _destroys.Remove(d);
                _remove(d.obj);
            }
            _mouseDown = false;
            _keys.Clear();
            if (_pendingScene != null)
            {
                var which = _pendingScene;
                _pendingScene = null;
                _load(which);
            }
        }

        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += Step) Frame();
        }

        public static void Tap(GameObject target)
        {
            _mouseDown = true;
            Input.mousePosition = target.transform.position;
            // OnMouseDown goes to every behaviour of the target whether or not it has a collider;
            // Unity sends it only to objects with a collider under the pointer.
            foreach (var mb in target._components.OfType<MonoBehaviour>().ToList()) _callback(mb, "OnMouseDown");
            Frame();
        }

        public static void Click()
        {
            _mouseDown = true;
            Frame();
        }

        public static void Key(KeyCode key)
        {
            _keys.Add(key);
            Frame();
        }

        public static void Contact(GameObject a, GameObject b)
        {
            _contact(a, b);
            Frame();
        }

        static void _contact(GameObject a, GameObject b)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                if (self._live)
                    foreach (var mb in self._components.OfType<MonoBehaviour>().ToList())
                        _callback(mb, "OnTriggerEnter2D", other.GetComponent<Collider2D>());
        }

        /// <summary>A trigger box with a size reports, as physics would, each object with a collider once it comes within the box, and again after it has left.</summary>
        static void _overlaps()
        {
            var live = _live().ToList();
            foreach (var box in live.SelectMany(g => g._components.OfType<BoxCollider2D>()).Where(b => b.isTrigger && b.enabled && b.size.x > 0).ToList())
                foreach (var other in live.Where(g => g != box.gameObject && g.GetComponent<Collider2D>() != null))
                {
                    // Only the other object's position is tested against the box, which is centred
                    // on the box's own position. The other object's collider size is ignored,
                    // whereas Unity overlaps the shapes of both colliders.
                    Vector2 d = other.transform.position - box.transform.position;
                    if (Math.Abs(d.x) > box.size.x / 2 || Math.Abs(d.y) > box.size.y / 2) _scene.inside.Remove((box, other));
                    else if (_scene.inside.Add((box, other))) _contact(box.gameObject, other);
                }
        }

        public static void Focus(bool focus)
        {
            _broadcast("OnApplicationFocus", focus);
            Frame();
        }

        public static void Pause(bool pause)
        {
            _broadcast("OnApplicationPause", pause);
            Frame();
        }

        /// <summary>Sends OnApplicationQuit and ends the run.</summary>
        public static void Quit()
        {
            _broadcast("OnApplicationQuit");
            QuitRequested = true;
        }

        internal static void _broadcast(string message, params object[] args)
        {
            foreach (var mb in _behaviours().ToList()) _callback(mb, message, args);
        }

        /// <summary>Calls a method on each behaviour of an object, as a UI button or an animation event does.</summary>
        public static bool Press(GameObject target, string methodName, Func<Type, object> value)
        {
            bool found = false;
            foreach (var mb in target._components.OfType<MonoBehaviour>().ToList())
            {
                var m = _method(mb.GetType(), methodName);
                if (m == null) continue;
                found = true;
                _call(mb, m, m.GetParameters().Select(p => value(p.ParameterType)).ToArray());
            }
            Frame();
            return found;
        }

        public static IEnumerable<GameObject> Roots => _scene.roots.ToList();

        public static GameObject Named(string name) =>
            _live().FirstOrDefault(g => g.name == name) ?? _scene.roots.SelectMany(r => r._subtree()).FirstOrDefault(g => g.name == name);

        internal static void _load(object which)
        {
            foreach (var g in _scene.roots.SelectMany(r => r._subtree()).ToList()) _kill(g);
            _coroutines.Clear();
            _destroys.Clear();
            var entry = which is int i ? _builders[i] : _builders.Values.First(b => b.name == (string)which);
            SceneName = entry.name;
            _scene = new Scene();
            Print("scene " + entry.name);
            _building = true;
            try { entry.build(); }
            finally { _building = false; }
            foreach (var root in _scene.roots.ToList()) _awake(root);
        }

        internal static void _requestScene(object which) => _pendingScene = which;

        internal static IEnumerable<GameObject> _live()
        {
            foreach (var root in _scene.roots.ToList())
                foreach (var g in root._subtree())
                    if (!g._destroyed && g.activeInHierarchy) yield return g;
        }

        static IEnumerable<MonoBehaviour> _behaviours() => _live().SelectMany(g => g._components.OfType<MonoBehaviour>());

        internal static void _awake(GameObject go)
        {
            if (_building) return;
            foreach (var g in go._subtree().Where(g => g.activeInHierarchy).ToList())
                foreach (var mb in g._components.OfType<MonoBehaviour>().ToList()) _awake(mb);
        }

        internal static void _awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb._awoken && mb._gameObject._live)
            {
                mb._awoken = true;
                _callback(mb, "Awake");
            }
        }

        internal static MethodInfo _method(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return _methods[(type, name)] = m;
        }

        static void _callback(MonoBehaviour mb, string name, params object[] args)
        {
            var m = _method(mb.GetType(), name);
            if (m != null) _call(mb, m, m.GetParameters().Length == 0 ? Array.Empty<object>() : args);
        }

        internal static void _call(MonoBehaviour mb, MethodInfo m, params object[] args)
        {
            try
            {
                if (m.Invoke(mb, args) is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Print("exception: " + e.InnerException);
            }
        }

        internal static Coroutine _startCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner._gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name, frame = _frame };
            _coroutines.Add(c);
            _advance(c);
            return c;
        }

        static void _advance(Coroutine c)
        {
            try
            {
                c.done = !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                c.done = true;
                Print("exception: " + e);
            }
            c.frame = _frame;
            c.wait = c.done ? null : c.routine.Current;
            if (c.wait is WaitForSeconds w) c.until = Time.time + w._seconds;
        }

        internal static void _stopCoroutines(GameObject go)
        {
            var gos = go._subtree().ToHashSet();
            foreach (var c in _coroutines) if (gos.Contains(c.owner._gameObject)) c.done = true;
        }

        internal static void _destroy(Object obj, float t)
        {
            if (!(obj is null)) _destroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Destroying a Transform does nothing here and gives no message, where Unity logs an error
        /// for it.
        /// </summary>
        static void _remove(Object obj)
        {
            if (obj is GameObject go && !go._destroyed)
            {
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                else _scene.roots.Remove(go);
                go.transform._parent = null;
                foreach (var g in go._subtree().ToList()) _kill(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c._gameObject._components.Remove(c);
                c._destroyed = true;
                _coroutines.ForEach(x => x.done |= x.owner == c);
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent to the killed behaviours, while Unity sends
        /// OnDestroy to the behaviours of a destroyed object that had been active.
        /// </summary>
        static void _kill(GameObject g)
        {
            g._destroyed = true;
            foreach (var c in g._components) c._destroyed = true;
            _coroutines.ForEach(x => x.done |= x.owner._gameObject == g);
        }

        internal static Object _instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = _clone(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) _copyFields(from, (Component)pair.Value, map);
            _scene.roots.Add(copy);
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            _awake(copy);
            return map[original];
        }

        static GameObject _clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, while Unity's Instantiate appends "(Clone)" to it.
            var copy = new GameObject(source.name, source.transform is RectTransform, false) { tag = source.tag, _active = source._active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            _copyFields(source.transform, copy.transform, map);
            copy.transform._parent = parent;
            parent?._children.Add(copy.transform);
            foreach (var c in source._components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = copy;
                copy._components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform._children) _clone(child.gameObject, copy.transform, map);
            return copy;
        }

        static void _copyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engine || f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (f.IsNotSerialized || f.IsInitOnly || !serialized) continue;
                    var v = f.GetValue(from);
                    if (v is Object o && map.TryGetValue(o, out var mapped)) v = mapped;
                    else if (v is Object[] array)
                    {
                        var a = (Object[])Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < a.Length; i++) a[i] = array[i] is Object e && map.TryGetValue(e, out var me) ? me : array[i];
                        v = a;
                    }
                    f.SetValue(to, v);
                }
        }
    }
}
