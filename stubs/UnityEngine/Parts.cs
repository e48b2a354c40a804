// Stand-in for Unity's components and yield instructions. Not rebuilt, plain: physics parts hold their
// values (nothing falls, contacts come from the host, and a trigger box with a size reports what comes
// within it), renderers, particles and animators hold their values, an AudioSource prints `play NAME`
// and plays until Stop or the end of that frame, and an Animator with no clips is always in its `idle`
// state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Material(string name) { this.name = name; }
        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out var v) ? v : 0;
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component { }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
        /// <summary>
        /// Returns the screen x and y unchanged with z 0, unlike Unity, which maps them through the
        /// camera's projection and transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x, position.y, 0);
    }

    public enum RigidbodyConstraints2D { None = 0, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public float mass = 1, drag, angularDrag = 0.05f, gravityScale = 1;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;
    }
    public class CircleCollider2D : Collider2D { }
    public class CapsuleCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }
    public class EdgeCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }

    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class MeshCollider : Collider { }
    public class TerrainCollider : Collider { }

    public class AudioSource : Behaviour
    {
        [NonSerialized] public bool isPlaying;

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            isPlaying = true;
            PlayerLoop._playing.Add(this);
            PlayerLoop.Print("play " + name);
        }

        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        public bool IsName(string name) => name == "idle";
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        [NonSerialized] readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => _parameters[name] = value;
        public void SetInteger(string name, int value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && (bool)v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1;
        public Burst burst;
        [NonSerialized] public bool isPlaying;
        public EmissionModule emission => new EmissionModule { _system = this };
        public void Play() => isPlaying = true;

        public struct EmissionModule
        {
            internal ParticleSystem _system;
            /// <summary>
            /// The index is ignored and only one burst is kept, unlike Unity, which sets the burst
            /// at that index.
            /// </summary>
            public void SetBurst(int index, Burst burst) => _system.burst = burst;
        }

        public struct Burst
        {
            public float time, repeatInterval;
            public short minCount, maxCount;
            public int cycleCount;

            public Burst(float _time, short _minCount, short _maxCount, int _cycleCount, float _repeatInterval)
            {
                time = _time; minCount = _minCount; maxCount = _maxCount; cycleCount = _cycleCount; repeatInterval = _repeatInterval;
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public class WaitUntil
    {
        internal readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
    }

    public class AsyncOperation
    {
        public bool isDone => true;
    }
}
