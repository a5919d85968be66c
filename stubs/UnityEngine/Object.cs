// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject): only what the game's scripts call. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class Object
    {
        string _name = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : ReferenceEquals(o, null) && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Takes effect at the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj)
        {
            // A Transform is queued and later destroyed like any other component here; Unity
            // refuses to destroy a Transform and logs an error instead.
            if (obj != null && !StandIn.pendingDestroy.Contains(obj)) StandIn.pendingDestroy.Add(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var go = original as GameObject;
            var comp = original as Component;
            if (go != null || comp != null)
            {
                var map = new Dictionary<Object, Object>();
                var clone = StandIn.CloneTree(go ?? comp.gameObject, map);
                return go != null ? (T)(Object)clone : (T)map[comp];
            }
            var copy = (T)Activator.CreateInstance(original.GetType(), true);
            StandIn.CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        /// <summary>Components of active scene objects only.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so asking for GameObject or ScriptableObject gives an
            // empty array in this stub, while Unity returns such objects too.
            return StandIn.components.OfType<T>().Where(c => !c.destroyed && ((Component)(Object)c).gameObject.activeInHierarchy).ToArray();
        }
    }

    public class ScriptableObject : Object { }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, enabledNotified;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        internal virtual bool IsEnabled { get { return true; } }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (awoken && go.activeInHierarchy) StandIn.NotifyEnabled(this, value);
            }
        }
        internal override bool IsEnabled { get { return _enabled; } }
    }

    public class MonoBehaviour : Behaviour { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        bool _activeSelf = true;
        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = StandIn.buildingAsset;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.go = this;
            this.components.Add(transform);
            if (!isAsset) StandIn.Register(this, transform);
            foreach (var t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return !isAsset && !destroyed && _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) StandIn.Propagate(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (!isAsset) StandIn.Register(null, c);
            if (activeInHierarchy && !StandIn.suspendAwake) StandIn.Wake(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy && !isAsset) return default(T);
            var own = GetComponent(typeof(T));
            if (own != null) return (T)(object)own;
            foreach (var child in transform.children)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            // Every ancestor is searched whether it is active or not; Unity's form without
            // includeInactive returns only components on active objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }
    }

    /// <summary>
    /// The host's side of the engine: runs frames, sends the application messages and clears the
    /// scene. A frame: destroys asked for between frames, tweens, pending Start, Update, trigger
    /// detection, OnGUI, then destroys.
    /// </summary>
    public static class StandIn
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool buildingAsset, suspendAwake;
        static bool focusSent;
        static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        internal static void Register(GameObject go, Component c)
        {
            if (go != null) objects.Add(go);
            components.Add(c);
        }

        public static void Frame()
        {
            FlushDestroy();
            Time.Advance();
            DG.Tweening.DOTween.Update(Time.deltaTime);
            foreach (var c in Live<MonoBehaviour>().Where(c => !c.started && c.enabled).ToList())
            {
                c.started = true;
                Send(c, "Start");
            }
            if (!focusSent)
            {
                focusSent = true;
                SendAll("OnApplicationFocus", true);
            }
            var live = Live<MonoBehaviour>().Where(c => c.started).ToList();
            // Only Update and OnGUI are sent each frame, and OnGUI just once; Unity also sends
            // FixedUpdate and LateUpdate, and calls OnGUI once per GUI event, which is usually
            // several times a frame.
            foreach (var c in live)
                if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy) Send(c, "Update");
            Physics.DetectTriggers();
            foreach (var c in live)
                if (!c.destroyed && c.enabled && c.gameObject.activeInHierarchy) Send(c, "OnGUI");
            FlushDestroy();
        }

        /// <summary>Runs frames until the given seconds of unscaled time have passed.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = Mathf.RoundToInt(seconds / Time.unscaledDeltaTime); i < n; i++) Frame();
        }

        public static void SendQuit() { SendAll("OnApplicationQuit"); }

        /// <summary>Clears the scene, the tweens, the triggers, the clock and the ads SDK, with no messages.</summary>
        public static void Reset()
        {
            foreach (var o in objects) o.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            focusSent = false;
            DG.Tweening.DOTween.KillAll();
            Physics.Clear();
            Time.Reset();
            AppodealAds.Unity.Api.Appodeal.Reset();
        }

        internal static IEnumerable<T> Live<T>() where T : Component
        {
            return components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy);
        }

        static void SendAll(string message, params object[] args)
        {
            foreach (var c in Live<MonoBehaviour>().ToList()) Send(c, message, args);
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            var key = Tuple.Create(type, message);
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
                methods[key] = m;
            }
            if (m != null) m.Invoke(c, args.Length == 0 ? null : args);
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Send(c, "Awake");
            }
            if (c.IsEnabled && c.go.activeInHierarchy && !c.destroyed) NotifyEnabled(c, true);
        }

        internal static void NotifyEnabled(Component c, bool value)
        {
            if (c.enabledNotified == value) return;
            c.enabledNotified = value;
            if (c is MonoBehaviour) Send(c, value ? "OnEnable" : "OnDisable");
        }

        internal static void Propagate(GameObject go, bool active)
        {
            foreach (var c in go.components.ToList())
            {
                if (active) Wake(c);
                else if (c.awoken) NotifyEnabled(c, false);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, active);
        }

        static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                var batch = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            var comp = o as Component;
            if (go != null)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyNow(c);
                go.transform.SetParent(null, false);
                objects.Remove(go);
            }
            else if (comp != null)
            {
                if (comp.awoken) NotifyEnabled(comp, false);
                if (comp.awoken && comp is MonoBehaviour) Send(comp, "OnDestroy");
                components.Remove(comp);
            }
            o.destroyed = true;
        }

        internal static GameObject CloneTree(GameObject root, Dictionary<Object, Object> map)
        {
            bool wasSuspended = suspendAwake;
            suspendAwake = true;
            var clone = CloneNode(root, null, map);
            clone.name = root.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            suspendAwake = wasSuspended;
            if (clone.activeInHierarchy && !suspendAwake) Propagate(clone, true);
            return clone;
        }

        static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.tag = src.tag;
            if (!src.activeSelf) dst.SetActive(false);
            var rect = src.transform as RectTransform;
            if (rect != null) ((RectTransform)dst.transform).sizeDelta = rect.sizeDelta;
            dst.transform.SetParent(parent, false);
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = dst;
                dst.components.Add(copy);
                components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children) CloneNode(child.gameObject, dst.transform, map);
            return dst;
        }

        /// <summary>
        /// Copies what Unity serializes: public and [SerializeField] fields of the game's types, every
        /// field of the stand-in's own types, no events; references inside the copy point at the copy.
        /// </summary>
        internal static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
        {
            var own = typeof(Object).Assembly;
            for (var t = src.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsNotSerialized) continue;
                    if (t.Assembly != own && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    // Arrays and other plain objects are assigned as the same instance, so the
                    // clone shares them with the original. A list is copied only shallowly, and
                    // its Object elements are not mapped to the copy. Unity's serialization gives
                    // the clone its own arrays and nested serializable objects, remaps references
                    // held in lists, and skips readonly fields and types it cannot serialize.
                    var value = f.GetValue(src);
                    Object mapped;
                    var obj = value as Object;
                    if (obj != null && map != null && map.TryGetValue(obj, out mapped)) value = mapped;
                    else if (value is IList && !(value is Array) && t.Assembly != own) value = Activator.CreateInstance(f.FieldType, value);
                    f.SetValue(dst, value);
                }
            }
        }
    }
}
