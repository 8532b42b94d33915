// Stand-in for Unity's player loop: the live world, lifecycle messages, Instantiate's cloning, coroutines and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the world by hand: each Frame call advances Time, runs delayed destroys, then sends
    /// Start, Update and LateUpdate by reflection to behaviours on live, active objects, stepping
    /// coroutines after Update and again at end of frame. World walks object subtrees to send
    /// Awake, OnEnable, OnDisable and OnDestroy. Cloner builds Instantiate copies, and Messenger
    /// finds and caches the message methods.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale = 1;
        public static int frameCount { get; internal set; }
    }

    public static partial class PlayerLoopHooks
    {
        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.unscaledTime += dt;
            // deltaTime is dt times timeScale with no upper bound, while Unity clamps it to
            // Time.maximumDeltaTime, so a long dt passes through whole.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            World.DestroyDue();
            Guard(RunPhysics);
            foreach (MonoBehaviour mb in World.LiveBehaviours())
                if (!mb.m_started && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    if (Messenger.Call(mb, "Start", null) is IEnumerator e) mb.StartCoroutine(e);
                }
            foreach (MonoBehaviour mb in World.LiveBehaviours())
                if (mb.m_started && mb.isActiveAndEnabled) Messenger.Call(mb, "Update", null);
            Coroutines.Tick(false);
            Guard(RunAfterUpdate);
            foreach (MonoBehaviour mb in World.LiveBehaviours())
                if (mb.m_started && mb.isActiveAndEnabled) Messenger.Call(mb, "LateUpdate", null);
            Coroutines.Tick(true);
            Input.EndFrame();
        }

        /// <summary>Drops every object, coroutine and stand-in state: a fresh world.</summary>
        public static void NewWorld()
        {
            foreach (GameObject g in World.Objects.ToArray()) g.m_destroyed = true;
            World.Objects.Clear();
            World.Later.Clear();
            Coroutines.All.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.Reset();
            Application.Reset();
            RunReset();
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal static class World
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static readonly List<KeyValuePair<Object, float>> Later = new List<KeyValuePair<Object, float>>();

        public static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in Objects.ToArray())
                if (!g.m_destroyed && g.activeInHierarchy)
                    foreach (Component c in g.m_components)
                        if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        private static IEnumerable<GameObject> Subtree(GameObject g, bool activeOnly)
        {
            yield return g;
            foreach (Transform t in g.transform.Children.ToArray())
                if (!activeOnly || t.gameObject.m_activeSelf)
                    foreach (GameObject c in Subtree(t.gameObject, activeOnly)) yield return c;
        }

        public static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.m_destroyed) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messenger.Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) Messenger.Call(mb, "OnEnable", null);
        }

        public static void Activate(GameObject root)
        {
            foreach (GameObject g in Subtree(root, true).ToList())
                foreach (Component c in g.m_components.ToArray())
                {
                    if (!g.activeInHierarchy) continue;
                    Wake(c);
                    if (c is AudioSource a && a.playOnAwake && a.clip != null && a.enabled) a.Play();
                    if (c is ParticleSystem p && p.playOnAwake) p.Play();
                }
        }

        public static void Deactivate(GameObject root)
        {
            foreach (GameObject g in Subtree(root, true).ToList())
                foreach (Component c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        Coroutines.StopAll(mb);
                        if (mb.m_awoken && mb.enabled) Messenger.Call(mb, "OnDisable", null);
                    }
        }

        /// <summary>
        /// Given a Transform, this destroys its whole GameObject, whereas Unity refuses to destroy
        /// a Transform component and logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                foreach (GameObject d in Subtree(g, false).ToList())
                {
                    foreach (Component c in d.m_components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_awoken) Messenger.Call(mb, "OnDestroy", null);
                        c.m_destroyed = true;
                    }
                    d.m_destroyed = true;
                    Objects.Remove(d);
                }
                g.transform.parent?.Children.Remove(g.transform);
            }
            else if (obj is Transform t) Destroy(t.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    if (mb.m_awoken && mb.isActiveAndEnabled) Messenger.Call(mb, "OnDisable", null);
                    if (mb.m_awoken) Messenger.Call(mb, "OnDestroy", null);
                }
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        public static void DestroyLater(Object obj, float t) => Later.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

        public static void DestroyDue()
        {
            foreach (var p in Later.ToArray())
                if (p.Value <= Time.time)
                {
                    Later.Remove(p);
                    if (p.Key != null) Destroy(p.Key);
                }
        }
    }

    /// <summary>Calls a message method found up the class chain, private ones included, once per call.</summary>
    internal static class Messenger
    {
        private static readonly Dictionary<(Type, string), MethodInfo> s_cache = new Dictionary<(Type, string), MethodInfo>();

        public static MethodInfo Find(Type type, string name)
        {
            if (s_cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            return s_cache[(type, name)] = found;
        }

        public static object Call(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }

    /// <summary>
    /// Instantiate: clones the object tree and copies the fields Unity serializes (public or
    /// [SerializeField]; [Serializable] classes and lists deep), pointing references into the
    /// cloned tree at the clone's parts. Other fields keep their initializers.
    /// </summary>
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        public static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            GameObject src = original is Component c ? c.gameObject : (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject root = CloneTree(src, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from)
                    CopyFields(from, pair.Value, map, 0);
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (place) { root.transform.position = pos; root.transform.rotation = rot; }
            root.SetActive(src.m_activeSelf);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            Transform st = src.transform;
            GameObject g = new GameObject(src.name, (Transform)Activator.CreateInstance(st.GetType(), true));
            g.m_activeSelf = false;
            g.layer = src.layer;
            g.tag = src.tag;
            g.transform.localPosition = st.localPosition;
            g.transform.localRotation = st.localRotation;
            g.transform.localScale = st.localScale;
            map[src] = g;
            map[st] = g.transform;
            foreach (Component c in src.m_components.Skip(1))
            {
                if (c.m_destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.m_components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in st.Children)
            {
                GameObject cg = CloneTree(child.gameObject, map);
                cg.transform.SetParent(g.transform, false);
                cg.m_activeSelf = child.gameObject.m_activeSelf;
            }
            return g;
        }

        private static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    object v = CloneValue(f.GetValue(from), map, depth, engine);
                    if (v != Skip) f.SetValue(to, v);
                }
            }
        }

        private static object CloneValue(object v, Dictionary<object, object> map, int depth, bool engine)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object uo) return map.TryGetValue(uo, out object mapped) ? mapped : uo;
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            // UnityEvent fields keep what the clone's initializer gave them, so persistent
            // listeners are not copied, unlike Unity's Instantiate, which serializes and copies
            // them.
            if (v is Events.UnityEventBase || v is Delegate || depth > 8) return Skip;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object e = CloneValue(arr.GetValue(i), map, depth + 1, engine);
                    copy.SetValue(e == Skip ? null : e, i);
                }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = CloneValue(item, map, depth + 1, engine);
                    copy.Add(e == Skip ? null : e);
                }
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Namespace != "System" || engine && IsEngineType(t))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float m_until;
        public WaitForSecondsRealtime(float seconds) { m_until = Time.unscaledTime + seconds; }
        public override bool keepWaiting => Time.unscaledTime < m_until - 1e-5f;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal bool Done;
        internal object Wait;
        internal float ResumeTime;
        internal int ResumeFrame;

        internal void Stop() { Done = true; }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        internal void Step()
        {
            bool more;
            try { more = Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { Done = true; return; }
            object w = Routine.Current;
            ResumeFrame = Time.frameCount + 1;
            if (w is WaitForSeconds ws) ResumeTime = Time.time + ws.m_seconds;
            else if (w is IEnumerator e && !(w is CustomYieldInstruction)) w = Coroutines.Start(Owner, e);
            Wait = w;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (Wait is WaitForSeconds) return Time.time >= ResumeTime - 1e-5f;
            if (Wait is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (Wait is Coroutine c) return c.Done;
            return Time.frameCount >= ResumeFrame;
        }
    }

    internal static class Coroutines
    {
        public static readonly List<Coroutine> All = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { Owner = owner, Routine = routine };
            All.Add(c);
            c.Step();
            return c;
        }

        public static void Tick(bool endOfFrame)
        {
            foreach (Coroutine c in All.ToArray())
            {
                if (!c.Done && c.Ready(endOfFrame)) c.Step();
                if (c.Done) All.Remove(c);
            }
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in All) if (c.Owner == owner && c.Routine == routine) c.Done = true;
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in All) if (ReferenceEquals(c.Owner, owner)) c.Done = true;
        }
    }
}
