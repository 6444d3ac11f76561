// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// MonoBehaviour, Transform, ScriptableObject), headless, written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        /// <summary>
        /// Returns the bare name, while Unity appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            GameObject copy = Cloner.CloneTree(original, new Dictionary<object, object>());
            copy.name = original.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            Engine.Activate(copy);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.destroyQueue.Add(obj);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.Destroy(obj); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject))
                return Engine.gameObjects.Where(g => !g.destroyed && g.activeInHierarchy && g.scene.IsValid()).Cast<T>().ToArray();
            return Engine.components.OfType<T>().Where(c => !c.destroyed && (c as Component).gameObject.activeInHierarchy
                && (c as Component).gameObject.scene.IsValid()).ToArray();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            // The whole root of the object's tree is moved to the persistent scene even when
            // target is a child. Unity only warns for a non-root object and leaves it alone.
            go.transform.root.gameObject.ownScene = SceneManager.dontDestroyScene;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> componentList = new List<Component>();
        internal SceneData ownScene;
        bool _active = true;
        /// <summary>
        /// Any string can be stored here, and CompareTag and FindGameObjectWithTag just compare
        /// strings. Unity throws when a tag that is not defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; internal set; }

        public GameObject(string name = "GameObject", params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
        {
            foreach (Type type in components) if (type != typeof(RectTransform)) AddComponent(type);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            componentList.Add(transform);
            ownScene = SceneManager.BuildingOrActive;
            Engine.gameObjects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy { get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public Scene scene
        {
            get { return new Scene(transform.root.gameObject.ownScene); }
            internal set { ownScene = value.data; }
        }

        public void SetActive(bool value)
        {
            if (_active == value) return;
            bool before = activeInHierarchy;
            if (!value && before) Engine.SendDisable(this);
            _active = value;
            if (value && activeInHierarchy) Engine.Activate(this);
        }

        public bool CompareTag(string t) { return tag == t; }
        internal void SetActiveRaw(bool value) { _active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            componentList.Add(c);
            Engine.components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.type) == null) AddComponent(req.type);
            if (activeInHierarchy && !Engine.IsBuilding(this)) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return componentList.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return componentList.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        /// <summary>
        /// Inactive children are searched too, and whether the component is enabled is not checked.
        /// Unity's GetComponentInChildren without includeInactive skips inactive GameObjects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// Matches the whole name only. Unity also accepts a path with '/' separators to find a
        /// child.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.gameObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.scene.IsValid());
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.gameObjects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy && g.scene.IsValid());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public bool CompareTag(string t) { return gameObject.tag == t; }
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double waitUntil;
        internal int resumeFrame;
        internal Coroutine waitFor;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            Engine.coroutines.Add(co);
            Engine.Resume(co);
            return co;
        }

        public void StopAllCoroutines() { foreach (var co in Engine.coroutines) if (co.owner == this) co.done = true; }

        public void Invoke(string methodName, float time)
        {
            Engine.After(time, () => { if (this) Engine.Send(this, methodName); });
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var o = (T)Activator.CreateInstance(typeof(T), true);
            o.name = typeof(T).Name;
            return o;
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return _parent; } set { SetParent(value, true); } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
        public Transform root { get { return _parent == null ? this : _parent.root; } }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (_parent != null) _parent.children.Remove(this);
            if (p == null && _parent != null) gameObject.ownScene = _parent.gameObject.scene.data;
            _parent = p;
            if (p != null) p.children.Add(this);
            // Only world position and rotation are restored and localScale is left unchanged.
            // Unity also adjusts the scale when worldPositionStays is true.
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(local.x / s.x, local.y / s.y, local.z / (s.z == 0 ? 1 : s.z));
        }

        public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// This stub has no anchors or pivot, so anchoredPosition is simply the x and y of
        /// localPosition. Unity measures it from the anchors.
        /// </summary>
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
    }

    /// <summary>Copies a GameObject tree and points the copy's references at the copied objects.</summary>
    static class Cloner
    {
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        internal static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copies = new List<Component>();
            GameObject root = CopyObject(source, null, map, copies);
            foreach (Component c in copies) Repoint(c, map);
            return root;
        }

        static GameObject CopyObject(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> copies)
        {
            var go = new GameObject(source.name, source.transform is RectTransform) { tag = source.tag, layer = source.layer };
            go.SetActiveRaw(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (go.transform is RectTransform rt) rt.sizeDelta = ((RectTransform)source.transform).sizeDelta;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in source.componentList.Where(c => !(c is Transform) && !c.destroyed))
            {
                // MemberwiseClone copies every field, private and non-serialized ones included.
                // Unity's Instantiate copies only serialized fields into the clone.
                var copy = (Component)memberwise.Invoke(c, null);
                copy.gameObject = go;
                if (copy is Behaviour b) { b.awoken = false; b.started = false; }
                go.componentList.Add(copy);
                Engine.components.Add(copy);
                map[c] = copy;
                copies.Add(copy);
            }
            foreach (Transform child in source.transform) CopyObject(child.gameObject, go.transform, map, copies);
            return go;
        }

        static void Repoint(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(target, Map(f.GetValue(target), map));
        }

        internal static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object && map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Events.UnityEventBase e) return e.CloneWith(map);
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Map(item, map));
                return copy;
            }
            if (value is Delegate d && d.Target != null && map.TryGetValue(d.Target, out object newTarget))
                return Delegate.CreateDelegate(d.GetType(), newTarget, d.Method);
            return value;
        }
    }
}
