// Stand-in for the iTween plug-in: each tween is an iTween component on its target, driven by the engine loop's Update.
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBack, easeInBack, easeOutSine, easeInSine, easeInOutSine, easeOutElastic, easeOutBounce, easeInCubic, easeInOutCubic, easeInQuart, easeOutQuint }

    public enum LoopType { none, loop, pingPong }

    private enum Kind { Move, MoveFrom, Scale, Rotate, RotateBy, Value, Shake }

    private Kind _kind;
    private Hashtable _args;
    private bool _local, _unscaled, _begun, _paused, _done;
    private float _time = 1f, _delay, _elapsed;
    private LoopType _loop;
    private EaseType? _ease;
    private Vector3 _a, _b;
    private Vector3[] _path;
    private float _fa, _fb;
    private Color _ca, _cb;
    private int _valueKind; // 0 float, 1 Vector3, 2 Color

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        // Arguments are taken in pairs, and a trailing unpaired argument is dropped silently;
        // iTween's Hash logs an error and returns null for an odd count.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveFrom); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake); }
    public static void RotateBy(GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), Kind.RotateBy); }

    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var tween in target.GetComponents<iTween>()) { tween._done = true; Destroy(tween); }
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        if (target == null) return;
        Stop(target);
        if (includechildren) foreach (Transform child in target.transform) Stop(child.gameObject, true);
    }

    public static void Pause(GameObject target)
    {
        if (target == null) return;
        foreach (var tween in target.GetComponents<iTween>()) tween._paused = true;
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null) return;
        var tw = target.AddComponent<iTween>();
        tw._kind = kind;
        tw._args = args;
        tw._local = args["islocal"] is bool local && local;
        tw._unscaled = args["ignoretimescale"] is bool unscaled && unscaled;
        if (args.ContainsKey("time")) tw._time = F(args["time"]);
        if (args.ContainsKey("delay")) tw._delay = F(args["delay"]);
        // Only a LoopType value is read here; iTween also parses a looptype given as a string,
        // which this stub ignores, leaving the loop type as none.
        if (args["looptype"] is LoopType loop) tw._loop = loop;
        if (args["easetype"] is EaseType ease) tw._ease = ease;
        else if (args["easetype"] is string name && System.Enum.TryParse(name, true, out EaseType parsed)) tw._ease = parsed;
        if (kind == Kind.MoveFrom || tw._delay <= 0f) tw.Begin();
    }

    private void Begin()
    {
        _begun = true;
        Transform tr = transform;
        switch (_kind)
        {
            case Kind.Move:
            case Kind.MoveFrom:
                _a = _local ? tr.localPosition : tr.position;
                _b = Target(_args["position"], _a);
                if (_kind == Kind.MoveFrom) { Vector3 from = _b; _b = _a; _a = from; SetPosition(_a); }
                if (_args["path"] is Vector3[] points && points.Length > 0)
                {
                    _path = new Vector3[points.Length + 1];
                    _path[0] = _a;
                    points.CopyTo(_path, 1);
                    _b = points[points.Length - 1];
                }
                if (_args.ContainsKey("speed")) _time = Length() / F(_args["speed"]);
                break;
            case Kind.Shake:
                _a = _local ? tr.localPosition : tr.position;
                // The shake size comes only from x, y and z keys; iTween also takes an amount
                // Vector3, which is ignored here and leaves the object still.
                _b = Target(null, new Vector3(0f, 0f, 0f));
                break;
            case Kind.Scale:
                _a = tr.localScale;
                _b = Target(_args["scale"], _a);
                break;
            case Kind.Rotate:
                _a = _local ? tr.localEulerAngles : tr.eulerAngles;
                Vector3 to = Target(_args["rotation"], _a);
                _b = new Vector3(_a.x + Shortest(_a.x, to.x), _a.y + Shortest(_a.y, to.y), _a.z + Shortest(_a.z, to.z));
                break;
            case Kind.RotateBy:
                _a = tr.eulerAngles;
                _b = _a + (Vector3)_args["amount"] * 360f;
                break;
            case Kind.Value:
                object f = _args["from"], t = _args["to"];
                if (f is Color cf) { _valueKind = 2; _ca = cf; _cb = (Color)t; }
                else if (f is Vector3 vf) { _valueKind = 1; _a = vf; _b = (Vector3)t; }
                else { _fa = F(f); _fb = F(t); }
                break;
        }
    }

    private void Update()
    {
        if (_done || _paused) return;
        float dt = _unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (_delay > 0f)
        {
            _delay -= dt;
            if (_delay > 0f) return;
            dt = -_delay;
            _delay = 0f;
        }
        if (!_begun) Begin();
        _elapsed += dt;
        float t = _time > 0f ? System.MathF.Min(_elapsed / _time, 1f) : 1f;
        Step(t);
        if (_done || t < 1f) return;
        if (_loop == LoopType.none)
        {
            _done = true;
            Destroy(this);
            object complete = _args["oncomplete"];
            // The Action receives null, and a method name is sent to this object; iTween passes
            // oncompleteparams and honours oncompletetarget, and this stub ignores both.
            if (complete is System.Action<object> action) action(null);
            else if (complete is string method) gameObject.SendMessage(method);
            return;
        }
        _elapsed = 0f;
        if (_loop == LoopType.pingPong)
        {
            (_a, _b) = (_b, _a);
            (_fa, _fb) = (_fb, _fa);
            (_ca, _cb) = (_cb, _ca);
            if (_path != null) System.Array.Reverse(_path);
        }
    }

    private void Step(float t)
    {
        float e = t >= 1f ? 1f : Ease(_ease, t);
        Transform tr = transform;
        object value;
        switch (_kind)
        {
            case Kind.Value:
                if (_valueKind == 2) value = e == 1f ? _cb : new Color(_ca.r + (_cb.r - _ca.r) * e, _ca.g + (_cb.g - _ca.g) * e, _ca.b + (_cb.b - _ca.b) * e, _ca.a + (_cb.a - _ca.a) * e);
                else if (_valueKind == 1) value = Lerp(_a, _b, e);
                else value = e == 1f ? _fb : _fa + (_fb - _fa) * e;
                break;
            case Kind.Scale:
                Vector3 scale = Lerp(_a, _b, e);
                tr.localScale = scale;
                value = scale;
                break;
            case Kind.Rotate:
            case Kind.RotateBy:
                Vector3 euler = Lerp(_a, _b, e);
                if (_local && _kind == Kind.Rotate) tr.localEulerAngles = euler; else tr.eulerAngles = euler;
                value = euler;
                break;
            case Kind.Shake:
                float left = 1f - t;
                Vector3 shaken = t >= 1f ? _a : _a + new Vector3(Random.Range(-_b.x, _b.x) * left, Random.Range(-_b.y, _b.y) * left, Random.Range(-_b.z, _b.z) * left);
                SetPosition(shaken);
                value = shaken;
                break;
            default:
                Vector3 position = _path != null ? OnPath(e) : Lerp(_a, _b, e);
                SetPosition(position);
                value = position;
                break;
        }
        if (_args["onupdate"] is System.Action<object> update) update(value);
    }

    private void SetPosition(Vector3 position)
    {
        if (_local) transform.localPosition = position; else transform.position = position;
    }

    private Vector3 Target(object whole, Vector3 start)
    {
        Vector3 v = whole is Vector3 given ? given : start;
        if (_args.ContainsKey("x")) v.x = F(_args["x"]);
        if (_args.ContainsKey("y")) v.y = F(_args["y"]);
        if (_args.ContainsKey("z")) v.z = F(_args["z"]);
        return v;
    }

    private float Length()
    {
        if (_path == null) return Vector3.Distance(_a, _b);
        float length = 0f;
        for (int i = 1; i < _path.Length; i++) length += Vector3.Distance(_path[i - 1], _path[i]);
        return length;
    }

    /// <summary>
    /// Walks the points along straight segments at constant speed; iTween moves along a curved
    /// spline through them.
    /// </summary>
    private Vector3 OnPath(float e)
    {
        if (e >= 1f) return _path[_path.Length - 1];
        float left = System.MathF.Max(e, 0f) * Length();
        for (int i = 1; i < _path.Length; i++)
        {
            float segment = Vector3.Distance(_path[i - 1], _path[i]);
            if (left <= segment && segment > 0f) return Lerp(_path[i - 1], _path[i], left / segment);
            left -= segment;
        }
        return _path[_path.Length - 1];
    }

    private static Vector3 Lerp(Vector3 a, Vector3 b, float e) { return e == 1f ? b : a + (b - a) * e; }

    private static float Shortest(float from, float to)
    {
        float d = (to - from) % 360f;
        if (d > 180f) d -= 360f;
        if (d < -180f) d += 360f;
        return d;
    }

    private static float F(object value) { return System.Convert.ToSingle(value, CultureInfo.InvariantCulture); }

    private static float Ease(EaseType? type, float t)
    {
        const float s = 1.70158f, halfPi = System.MathF.PI / 2f;
        switch (type)
        {
            case null: return 1f - System.MathF.Pow(2f, -10f * t); // iTween's default curve (easeOutExpo)
            case EaseType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
            case EaseType.easeInBack: return t * t * ((s + 1f) * t - s);
            case EaseType.easeOutSine: return System.MathF.Sin(t * halfPi);
            case EaseType.easeInSine: return 1f - System.MathF.Cos(t * halfPi);
            case EaseType.easeInOutSine: return (1f - System.MathF.Cos(System.MathF.PI * t)) / 2f;
            case EaseType.easeOutElastic: return t <= 0f ? 0f : System.MathF.Pow(2f, -10f * t) * System.MathF.Sin((t * 10f - 0.75f) * (2f * System.MathF.PI / 3f)) + 1f;
            case EaseType.easeOutBounce:
                const float n = 7.5625f, d = 2.75f;
                if (t < 1f / d) return n * t * t;
                if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                t -= 2.625f / d; return n * t * t + 0.984375f;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - System.MathF.Pow(2f - 2f * t, 3f) / 2f;
            case EaseType.easeInQuart: return t * t * t * t;
            case EaseType.easeOutQuint: return 1f - System.MathF.Pow(1f - t, 5f);
            default: return t;
        }
    }
}
