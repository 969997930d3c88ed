// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour): state and messages, no native side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        public virtual string name { get; set; } = "";
        public HideFlags hideFlags;

        public int GetInstanceID() => id;
        /// <summary>
        /// The type's short name is used here. Unity prints the full name, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";
        public override bool Equals(object o) => o is Object other ? this == other : o == null && !this;
        public override int GetHashCode() => id;

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, position, rotation);
        public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = Cloner.CloneAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = Cloner.CloneHierarchy(source, parent, worldStays, pos, rot);
            if (original is Component c)
                return root.GetComponents<Component>()[Array.IndexOf(source.GetComponents<Component>(), c)];
            return root;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            Engine.ScheduleDestroy(obj, t);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored, and the object is destroyed at once whatever it is.
        /// Unity refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (!obj) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.scene = SceneManagement.Scene.DontDestroy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            if (typeof(GameObject).IsAssignableFrom(typeof(T)))
                return Engine.objects.Where(g => g && (includeInactive || g.activeInHierarchy)).Cast<T>().ToArray();
            return Engine.components.OfType<T>().Where(c => c && (includeInactive || ((c as Component).gameObject.activeInHierarchy
                && (!(c is Behaviour b) || b.enabled)))).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The instance is only constructed and gets no Awake or OnEnable call. Unity makes both
        /// calls for a new ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type t) => go.GetComponent(t);
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);

        internal virtual bool Runs => go.activeInHierarchy;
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
                if (go == null || !go.activeInHierarchy || !awoken || destroyed) return;
                Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
        internal override bool Runs => isActiveAndEnabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine, null);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, null, routine);
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Invoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal SceneManagement.Scene scene;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = SceneManagement.SceneManager.GetActiveScene();
            Engine.objects.Add(this);
            AddComponentInternal(typeof(Transform), false);
            foreach (var t in components) AddComponent(t);
        }

        RectTransform ToRect()
        {
            var old = transform;
            var rt = new RectTransform { go = this, parentRef = old.parentRef, localPositionValue = old.localPositionValue,
                localRotationValue = old.localRotationValue, localScaleValue = old.localScaleValue };
            rt.children.AddRange(old.children);
            foreach (var c in old.children) c.parentRef = rt;
            if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
            components[0] = rt;
            Engine.components[Engine.components.IndexOf(old)] = rt;
            return rt;
        }

        internal GameObject(bool raw) { }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// An undefined tag just compares false here. Unity also logs an error for it.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool wasActive = activeInHierarchy;
            if (!value) { activeSelfFlag = true; Engine.ActiveChanged(this, false); activeSelfFlag = false; return; }
            activeSelfFlag = true;
            if (!wasActive && activeInHierarchy) Engine.ActiveChanged(this, true);
        }

        internal Component AddComponentInternal(Type t, bool wake)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            Engine.components.Add(c);
            if (wake && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public Component AddComponent(Type t)
        {
            // A request for a plain Transform falls through and adds a second Transform. Unity
            // refuses it and returns null.
            if (t == typeof(RectTransform) && !(components[0] is RectTransform)) return ToRect();
            foreach (RequireComponent req in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            return AddComponentInternal(t, true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            list.AddRange(g.GetComponents<T>());
            foreach (var child in g.transform.children) Collect(child.gameObject, includeInactive, list);
        }

        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>
        /// Components on an inactive GameObject still receive the message here. Unity sends no
        /// messages to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool found = false;
            foreach (var c in components.ToArray())
                if (!c.destroyed && Engine.Find(c.GetType(), methodName, value) is MethodInfo m)
                {
                    found = true;
                    Engine.Invoke(c, m, value);
                }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var g in Engine.objects.ToArray())
                    if (g && g.activeInHierarchy && g.transform.parent == null && g.name == parts[0])
                    {
                        var t = parts.Length == 1 ? g.transform : g.transform.Find(string.Join("/", parts.Skip(1)));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Engine.objects.FirstOrDefault(g => g && g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An undefined tag matches nothing and gives null here. Unity throws for a tag that is not
        /// defined in the tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g && g.activeInHierarchy && g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g && g.activeInHierarchy && g.tag == tag).ToArray();
    }

    /// <summary>Copies objects as the engine's Instantiate does: serialized fields copied, references inside the copy re-pointed.</summary>
    static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object CloneAsset(Object original)
        {
            var copy = original.ShallowCopy();
            var map = new Dictionary<Object, Object>();
            CopyFields(original, copy, original.GetType(), map);
            Engine.Register(copy);
            return copy;
        }

        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            var root = MakeObjects(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, from.GetType(), map);
            var rt = root.transform;
            rt.parentRef = null;
            if (parent != null) rt.SetParent(parent, worldStays);
            if (parent == null || !worldStays)
            {
                rt.localPositionValue = source.transform.localPosition;
                rt.localRotationValue = source.transform.localRotation;
            }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            if (root.activeInHierarchy) Engine.ActiveChanged(root, true);
            return root;
        }

        static GameObject MakeObjects(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(true) { name = src.name, tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag };
            g.scene = SceneManagement.SceneManager.GetActiveScene();
            Engine.objects.Add(g);
            map[src] = g;
            foreach (var c in src.components.Where(c => !c.destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                Engine.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            var t = g.transform;
            foreach (var child in src.transform.children)
            {
                var cg = MakeObjects(child.gameObject, map, pairs);
                cg.transform.parentRef = t;
                t.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool native = t.Assembly == engine || t.Assembly.GetName().Name == "DarkRift";
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t == typeof(Transform) && (f.Name == "children" || f.Name == "parentRef")) continue;
                    // UnityEvent fields are skipped, so the copy keeps whatever those fields held
                    // when it was created. Unity copies the original's persistent listeners.
                    if (IsEvent(f.FieldType)) continue;
                    if (!native && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!native && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map, native));
                }
            }
        }

        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Name.StartsWith("UnityEvent")) return true;
            return false;
        }

        static bool Serializable(Type t)
        {
            // Any struct counts as serializable here. Unity serializes a custom struct only when
            // it is marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !typeof(IDictionary).IsAssignableFrom(t) && !t.IsInterface;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, bool native)
        {
            switch (v)
            {
                // A null field stays null in the copy. Unity fills a null field of a serializable
                // plain class with a new instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, native), i);
                    return arr;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) list.Add(CloneValue(e, map, native));
                return list;
            }
            if (type.IsSerializable && !typeof(IDictionary).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                // The value's runtime type is kept here. Without SerializeReference, Unity
                // rebuilds a plain class as the field's declared type, so a derived instance loses
                // its derived part.
                var copy = Activator.CreateInstance(type);
                CopyFields(v, copy, type, map);
                return copy;
            }
            return v;
        }
    }
}
