// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour and MonoBehaviour, with the lifecycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public partial class Object
    {
        internal bool m_destroyed;
        private string m_name = "";
        public virtual string name { get => m_name; set => m_name = value; }
        public HideFlags hideFlags;

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.m_destroyed, bn = (object)b == null || b.m_destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object other ? this == other : o == null && m_destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) { if (obj != null) World.Destroy(obj); }
        public static void Destroy(Object obj, float t)
        {
            if (t <= 0) Destroy(obj);
            else World.DestroyLater(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot) where T : Object => (T)Cloner.Clone(original, null, true, pos, rot);
        public static T Instantiate<T>(T original, Vector3 pos, Quaternion rot, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, pos, rot);
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);

        /// <summary>
        /// Searches only components, so FindObjectsOfType&lt;GameObject&gt;() returns an empty
        /// array here, whereas Unity returns the active GameObjects; components on inactive objects
        /// are skipped, as in Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            World.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).OfType<T>().ToArray();
    }

    public partial class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            World.Objects.Add(this);
            AddInternal(new Transform());
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            World.Objects.Add(this);
            AddInternal(transform);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_destroyed && m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (!was && activeInHierarchy) World.Activate(this);
            else if (was && !activeInHierarchy) World.Deactivate(this);
        }

        private void AddInternal(Component c)
        {
            c.gameObject = this;
            c.name = name;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                // Unity swaps the Transform for a RectTransform in place.
                Transform old = transform;
                RectTransform rt = new RectTransform();
                rt.gameObject = this;
                rt.CopyFrom(old);
                m_components[0] = rt;
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            AddInternal(c);
            foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in ((RequireComponent)attr).Types)
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            if (activeInHierarchy) World.Wake(c);
            return c;
        }

        public Component GetComponent(Type t) => m_components.FirstOrDefault(c => !c.m_destroyed && t.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => m_components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type t) => m_components.Where(c => !c.m_destroyed && t.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.ChildComponent<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.ChildComponents<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.ParentComponent<T>();

        /// <summary>
        /// The options argument is ignored: in Unity, RequireReceiver logs an error when no
        /// component has the method, but this stub stays silent whether or not any receiver exists.
        /// </summary>
        public void SendMessage(string method, object arg = null, SendMessageOptions opt = SendMessageOptions.RequireReceiver)
        {
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb && !c.m_destroyed) Messenger.Call(mb, method, arg);
        }
        public void BroadcastMessage(string method, object arg = null, SendMessageOptions opt = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            SendMessage(method, arg, opt);
            foreach (Transform child in transform.Children.ToArray())
                child.gameObject.BroadcastMessage(method, arg, opt);
        }
        public void BroadcastMessage(string method, SendMessageOptions opt) => BroadcastMessage(method, null, opt);

    }

    public partial class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject != null ? gameObject.name : base.name; set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public partial class Behaviour : Component
    {
        private bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && gameObject != null && gameObject.activeInHierarchy && mb.m_awoken)
                    Messenger.Call(mb, value ? "OnEnable" : "OnDisable", null);
            }
        }
        public bool isActiveAndEnabled => !m_destroyed && m_enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);
        public void StopCoroutine(Coroutine c) { if (c != null) c.Stop(); }
        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type[] Types;
        /// <summary>
        /// Only the one-type constructor exists here; Unity's RequireComponent also has
        /// constructors taking two and three types.
        /// </summary>
        public RequireComponent(Type t) { Types = new[] { t }; }
    }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
