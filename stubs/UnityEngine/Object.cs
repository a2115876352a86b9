// Stands in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, Transform) and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

        public static void Destroy(Object obj)
        {
            if (obj is not null) Player.destroyQueue.Add(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj is not null) Player.timedDestroys.Add((Time.time + t, obj));
        }

        public static void DestroyObject(Object obj) => Destroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            // A child object marks its whole root hierarchy to be kept here, while Unity's
            // DontDestroyOnLoad works only on root objects or components on them and warns for a
            // child.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in Player.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            var result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        // Instantiate: copy the hierarchy and each component's serialized fields, point references into the copied hierarchy at the copies.
        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var rootGo = original as GameObject ?? (original as Component)?.gameObject;
            if (rootGo is null)
            {
                var copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(rootGo, map);
            clone.name = rootGo.name + "(Clone)";
            clone.transform.localPosition = position ?? rootGo.transform.position;
            clone.transform.localRotation = rotation ?? rootGo.transform.rotation;
            foreach (var value in map.Values)
                if (value is Component c && c is not Transform) RemapFields(c, map);
            clone.AttachToScene();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, isStatic = source.isStatic };
            go.activeSelfRaw = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = CopyComponent(c);
                copy.OnCloned(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentRaw = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        // The engine's own components are copied whole; a script is built anew (its field initializers run)
        // and given only the fields the engine serializes: public or [SerializeField], not readonly or [NonSerialized].
        static Component CopyComponent(Component c)
        {
            if (c.GetType().Assembly == typeof(Object).Assembly) return (Component)c.MemberwiseClone();
            var copy = (Component)Activator.CreateInstance(c.GetType(), true);
            for (var t = c.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == typeof(Object).Assembly
                        || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false))
                        f.SetValue(copy, f.GetValue(c));
            return copy;
        }

        static void RemapFields(object target, Dictionary<object, object> map)
        {
            for (var t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(target);
                    // A null field stays null in the copy here, while Unity's copy fills a null
                    // field of a [Serializable] class type with a new instance.
                    if (value == null) continue;
                    var mapped = Remap(value, map, f.IsPublic || f.IsDefined(typeof(SerializeField), false));
                    if (!ReferenceEquals(mapped, value)) f.SetValue(target, mapped);
                }
        }

        // A serialized field's [Serializable] class or struct values are copied with the object, as the engine copies them.
        static object Remap(object value, Dictionary<object, object> map, bool serialized)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array a when a.Rank == 1:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) is object item) array.SetValue(Remap(item, map, serialized), i);
                    return array;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) listCopy.Add(item == null ? null : Remap(item, map, serialized));
                    return listCopy;
                // A Dictionary or HashSet field is copied into a new collection with the same
                // entries, even when public; Unity does not serialize these types, so its copy
                // keeps only what the new instance's initializer gives.
                case IEnumerable when value.GetType().IsGenericType
                        && (value.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>) || value.GetType().GetGenericTypeDefinition() == typeof(HashSet<>)):
                    return Activator.CreateInstance(value.GetType(), value);
                // Delegates survive the copy here: each part aimed at an object in the copied
                // hierarchy is re-aimed at its copy, parts aimed at other engine objects are
                // dropped and the rest are kept; Unity does not serialize delegate fields, so its
                // copy holds only the initializer's value.
                case Delegate d:
                    Delegate result = null;
                    foreach (var part in d.GetInvocationList())
                    {
                        var p = part;
                        if (part.Target is Object owner)
                        {
                            if (!map.TryGetValue(owner, out var ownerCopy)) continue;
                            p = Delegate.CreateDelegate(part.GetType(), ownerCopy, part.Method);
                        }
                        result = Delegate.Combine(result, p);
                    }
                    return result;
                case object plain when serialized && !plain.GetType().IsEnum && plain.GetType().Assembly != typeof(object).Assembly
                        && plain.GetType().IsDefined(typeof(SerializableAttribute), false):
                    var plainCopy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plain, null);
                    RemapFields(plainCopy, map);
                    return plainCopy;
                default:
                    return value;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene, keep, activeSelfRaw = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool scene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (scene)
            {
                inScene = true;
                Player.objects.Add(this);
            }
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag not defined in the
        /// project's tag list is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf => activeSelfRaw;
        public bool activeInHierarchy => activeSelfRaw && (transform.parentRaw is null || transform.parentRaw.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfRaw == value) return;
            activeSelfRaw = value;
            if (inScene) Player.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (inScene && c is MonoBehaviour mb)
            {
                Player.behaviours.Add(mb);
                Player.RefreshBehaviour(mb);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component[] GetComponents(Type type)
        {
            var found = new List<Component>();
            foreach (var c in components)
                if (type.IsInstanceOfType(c)) found.Add(c);
            return found.ToArray();
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(includeInactive, found, false);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            Collect(false, found, true);
            return found.Count > 0 ? found[0] : default;
        }

        void Collect<T>(bool includeInactive, List<T> found, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components)
                if (c is T t)
                {
                    found.Add(t);
                    if (firstOnly) return;
                }
            foreach (var child in transform.children)
            {
                child.gameObject.Collect(includeInactive, found, firstOnly);
                if (firstOnly && found.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parentRaw)
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components)
                        if (c is T found) return found;
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Player.SendUser(mb, methodName, value);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Player.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go.name == name) return go;
                if (name.Contains('/') && go.transform.parentRaw is null)
                {
                    var path = name.TrimStart('/');
                    int slash = path.IndexOf('/');
                    if (slash > 0 && path.Substring(0, slash) == go.name)
                    {
                        var t = go.transform.Find(path.Substring(slash + 1));
                        if (t is not null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws; no tag
        /// list exists here, so any string is just matched against the objects' tags.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (var go in Player.objects)
                if (!go.destroyed && go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }

        // Puts a hierarchy made outside the scene (an Instantiate copy) into the scene and wakes it.
        internal void AttachToScene()
        {
            Register(this);
            Player.Refresh(this);
        }

        static void Register(GameObject go)
        {
            go.inScene = true;
            Player.objects.Add(go);
            foreach (var c in go.components)
                if (c is MonoBehaviour mb) Player.behaviours.Add(mb);
            foreach (var child in go.transform.children) Register(child.gameObject);
        }
    }

    public class Component : Object
    {
        public Component() { }

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;

        public override string name
        {
            get => gameObject is not null ? gameObject.name : base.name;
            set { if (gameObject is not null) gameObject.name = value; else base.name = value; }
        }

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);

        internal virtual void OnCloned(GameObject owner)
        {
            gameObject = owner;
            destroyed = false;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) Player.RefreshBehaviour(mb);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => parentRaw is null ? localPosition : parentRaw.TransformPoint(localPosition);
            set => localPosition = parentRaw is null ? value : parentRaw.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentRaw is null ? localRotation : parentRaw.rotation * localRotation;
            set => localRotation = parentRaw is null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => parentRaw is null ? localScale : Vector3.Scale(parentRaw.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point) => Divide(Quaternion.Inverse(rotation) * (point - position), lossyScale);
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public Transform parent
        {
            get => parentRaw;
            set => SetParent(value, true);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentRaw)) return;
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            bool kept = root.gameObject.keep;
            parentRaw?.children.Remove(this);
            parentRaw = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = newParent is null ? scale : Divide(scale, newParent.lossyScale);
            }
            if (newParent is null && kept) gameObject.keep = true;
            if (gameObject.inScene) Player.Refresh(gameObject);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentRaw is not null) t = t.parentRaw;
                return t;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Transform Find(string name)
        {
            var current = this;
            foreach (var part in name.Split('/'))
            {
                Transform next = null;
                foreach (var c in current.children)
                    if (c.gameObject.name == part) { next = c; break; }
                if (next is null) return null;
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name) => Find(name);

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction, worldUp);
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is held here; Unity's attribute also takes two or three types
        /// (m_Type1, m_Type2), while AddComponent here adds only m_Type0.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HelpURLAttribute : Attribute
    {
        /// <summary>
        /// The url argument is dropped here; Unity keeps it in the attribute's URL property.
        /// </summary>
        public HelpURLAttribute(string url) { }
    }
}
