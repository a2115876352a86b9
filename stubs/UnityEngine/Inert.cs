// Stands in for the Unity engine: rendering, audio, animation, particles, lights, cameras and physics as inert holders of what is set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // ---- rendering ----

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material material { get => _material ??= new Material(); set => _material = value; }
        /// <summary>
        /// Gives a zero-size box at the transform's position; Unity's bounds enclose the rendered
        /// geometry in world space.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class MeshRenderer : Renderer { }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// Returns a copy of the same fixed bytes whatever the texture's size or pixels; Unity
        /// encodes the texture's actual contents.
        /// </summary>
        public byte[] EncodeToPNG() => (byte[])Png.Clone();
    }

    public class MovieTexture : Texture
    {
        bool _playing;
        float _start;
        public float duration { get; set; }
        public bool isPlaying => _playing && (duration <= 0 || Time.unscaledTime - _start < duration);

        public void Play()
        {
            _playing = true;
            _start = Time.unscaledTime;
        }

        public void Stop() => _playing = false;
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        public Shader shader { get; set; }
        public void SetVector(string name, Vector4 vector) => _vectors[name] = vector;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new Shader carrying the name; Unity returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;

        /// <summary>
        /// When no camera is tagged MainCamera this falls back to the first enabled camera on any
        /// active object, where Unity returns null.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in Player.objects)
                {
                    if (go.destroyed || !go.activeInHierarchy) continue;
                    foreach (var c in go.components)
                        if (c is Camera cam && cam.enabled)
                        {
                            if (go.tag == "MainCamera") return cam;
                            first ??= cam;
                        }
                }
                return first;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        /// <summary>
        /// Maps the screen orthographically around the camera's position, ignores its rotation and
        /// adds z unchanged; Unity applies the camera's projection and full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - c.y) / UnitsPerPixel + Screen.height / 2f, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position) =>
            new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.rotation * Vector3.forward);
    }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public LightShadows shadows { get; set; }
    }

    // The engine gives a particle system its renderer.
    [RequireComponent(typeof(Renderer))]
    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
    }

    public class ScriptableObject : Object { }
    public class GUISkin : ScriptableObject { }

    // ---- audio ----

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool _playing, _paused;
        float _end, _left;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;

        bool Endless => loop || clip == null || clip.length <= 0 || pitch == 0;
        public bool isPlaying => _playing && !_paused && (Endless || Time.unscaledTime < _end);

        public void Play()
        {
            _playing = true;
            _paused = false;
            if (!Endless) _end = Time.unscaledTime + clip.length / Math.Abs(pitch);
        }

        public void Stop() => _playing = _paused = false;

        public void Pause()
        {
            if (!isPlaying) return;
            _paused = true;
            _left = _end - Time.unscaledTime;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _end = Time.unscaledTime + _left;
        }
    }

    // ---- animation ----

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AnimationEvent
    {
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get; set; }
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        AnimationState _playing;
        float _start, _from;

        public AnimationClip clip { get; set; }

        /// <summary>
        /// Creates and keeps a state for any name; Unity returns null for a name that has no clip.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                if (!_states.TryGetValue(name, out var state))
                    _states[name] = state = new AnimationState { name = name, length = clip != null && clip.name == name ? clip.length : 0f };
                return state;
            }
        }

        public void AddClip(AnimationClip clip, string newName) => this[newName].length = clip.length;

        public bool Play() => clip != null && Play(clip.name);

        /// <summary>
        /// Always returns true, even for a name that has no clip, where Unity returns false.
        /// </summary>
        public bool Play(string animation)
        {
            _playing = this[animation];
            _start = Time.time;
            _from = _playing.time;
            return true;
        }

        /// <summary>
        /// Sets the weight at once and ignores fadeLength; Unity fades the weight over that time.
        /// </summary>
        public void Blend(string animation, float targetWeight, float fadeLength) => this[animation].weight = targetWeight;

        public bool isPlaying
        {
            get
            {
                if (_playing == null) return false;
                if (_playing.wrapMode == WrapMode.Loop || _playing.wrapMode == WrapMode.PingPong) return true;
                float speed = _playing.speed;
                float left = speed > 0 ? (_playing.length - _from) / speed : speed < 0 ? _from / -speed : float.PositiveInfinity;
                return Time.time - _start < left;
            }
        }

        internal override void OnCloned(GameObject owner)
        {
            base.OnCloned(owner);
            _states = new Dictionary<string, AnimationState>();
            _playing = null;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        readonly HashSet<string> _triggers = new HashSet<string>();
        public void SetInteger(string name, int value) => _ints[name] = value;
        public void SetTrigger(string name) => _triggers.Add(name);
    }

    // ---- physics ----

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class MeshCollider : Collider { }

    public class CharacterController : Collider
    {
        public Vector3 velocity { get; private set; }

        /// <summary>
        /// Moves by the whole vector, y included, with no gravity and no collision; Unity's
        /// SimpleMove ignores the y speed and applies gravity.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            velocity = speed;
            transform.position += speed * Time.deltaTime;
            return true;
        }
    }

    public class Collider2D : Behaviour { }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
    }

    public class Joint2D : Behaviour { }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 connectedAnchor { get; set; }
    }

    public class DistanceJoint2D : AnchoredJoint2D { }

    public class Collision2D
    {
        public GameObject gameObject { get; set; }
    }

    public static class Physics
    {
        // The nearest enabled box collider on an active object in the layer mask, as an axis-aligned box (position, size × scale).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            var n = direction.normalized;
            float[] o = { origin.x, origin.y, origin.z }, d = { n.x, n.y, n.z };
            float best = float.PositiveInfinity;
            foreach (var go in Player.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.components)
                {
                    if (!(c is BoxCollider box) || !box.enabled) continue;
                    Vector3 at = go.transform.position, size = Vector3.Scale(box.size, go.transform.lossyScale);
                    float[] p = { at.x, at.y, at.z }, s = { size.x, size.y, size.z };
                    // Starting the entry distance at 0 turns a box that contains the origin into a
                    // hit at distance 0, and only BoxColliders are tested; Unity also hits mesh
                    // colliders and does not report colliders the ray starts inside.
                    float near = 0f, far = maxDistance;
                    for (int i = 0; i < 3 && near <= far; i++)
                    {
                        float half = Math.Abs(s[i]) / 2f, lo = p[i] - half - o[i], hi = p[i] + half - o[i];
                        if (d[i] == 0f)
                        {
                            if (lo > 0f || hi < 0f) near = float.PositiveInfinity;
                            continue;
                        }
                        float t1 = lo / d[i], t2 = hi / d[i];
                        near = Math.Max(near, Math.Min(t1, t2));
                        far = Math.Min(far, Math.Max(t1, t2));
                    }
                    if (near > far || near >= best) continue;
                    best = near;
                    hitInfo = new RaycastHit { collider = box, point = origin + n * near };
                }
            }
            return best < float.PositiveInfinity;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The enabled circle colliders on active objects in the layer mask: centre (world x, y), world radius, world z.
        static IEnumerable<(CircleCollider2D collider, Vector2 center, float radius, float z)> Circles(int layerMask)
        {
            foreach (var go in Player.objects)
            {
                if (go.destroyed || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.components)
                    if (c is CircleCollider2D circle && circle.enabled)
                    {
                        var p = go.transform.position;
                        var s = go.transform.lossyScale;
                        yield return (circle, new Vector2(p.x, p.y), circle.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), p.z);
                    }
            }
        }

        static HashSet<(CircleCollider2D, CircleCollider2D)> _touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        // The physics step's contacts: two circles that begin to overlap, one of them with a Rigidbody2D, each get OnCollisionEnter2D.
        internal static void SendContacts()
        {
            var circles = new List<(CircleCollider2D collider, Vector2 center, float radius, float z)>(Circles(~0));
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < circles.Count; i++)
                for (int j = i + 1; j < circles.Count; j++)
                {
                    var (a, b) = (circles[i], circles[j]);
                    if ((a.center - b.center).magnitude >= a.radius + b.radius) continue;
                    if (a.collider.GetComponent<Rigidbody2D>() == null && b.collider.GetComponent<Rigidbody2D>() == null) continue;
                    now.Add((a.collider, b.collider));
                    if (_touching.Contains((a.collider, b.collider))) continue;
                    Enter(a.collider.gameObject, b.collider.gameObject);
                    Enter(b.collider.gameObject, a.collider.gameObject);
                }
            _touching = now;
        }

        static void Enter(GameObject go, GameObject other)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.live) Player.Send(mb, "OnCollisionEnter2D", typeof(Collision2D), new Collision2D { gameObject = other });
        }

        internal static void Reset() => _touching.Clear();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            float len = direction.magnitude;
            var d = len > 0 ? direction / len : Vector2.zero;
            var best = default(RaycastHit2D);
            float bestT = float.PositiveInfinity;
            foreach (var (collider, center, radius, _) in Circles(layerMask))
            {
                var m = origin - center;
                float b = m.x * d.x + m.y * d.y, c = m.x * m.x + m.y * m.y - radius * radius;
                float t;
                if (c <= 0) t = 0;
                else
                {
                    float disc = b * b - c;
                    if (b > 0 || disc < 0) continue;
                    t = -b - (float)Math.Sqrt(disc);
                }
                if (t > distance || t >= bestT) continue;
                bestT = t;
                best = new RaycastHit2D { collider = collider, point = new Vector2(origin.x + d.x * t, origin.y + d.y * t), distance = t };
            }
            return best;
        }

        /// <summary>
        /// Tests only whether the ray's origin lies inside each circle in x and y, and keeps the
        /// smallest z gap, ignoring the direction and the distance; Unity intersects the ray itself
        /// with the colliders.
        /// </summary>
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
        {
            var best = default(RaycastHit2D);
            float bestDz = float.PositiveInfinity;
            var o = ray.origin;
            foreach (var (collider, center, radius, z) in Circles(layerMask))
            {
                float dx = o.x - center.x, dy = o.y - center.y, dz = Math.Abs(z - o.z);
                if (dx * dx + dy * dy > radius * radius || dz >= bestDz) continue;
                bestDz = dz;
                best = new RaycastHit2D { collider = collider, point = new Vector2(o.x, o.y), distance = dz };
            }
            return best;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour { }
}
