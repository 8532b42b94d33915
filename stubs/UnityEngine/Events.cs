// Stand-in for UnityEngine.Events: UnityEvent with zero to four arguments and its listener delegates.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 a);
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);
    public delegate void UnityAction<T0, T1, T2>(T0 a, T1 b, T2 c);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 a, T1 b, T2 c, T3 d);

    /// <summary>Listeners run in the order added; an exception in one goes to the caller, as in Unity.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>
        /// Holds only listeners added from code; unlike Unity, whose events also invoke persistent
        /// listeners set up in the Inspector and serialized with the event, this stub has no
        /// persistent calls at all.
        /// </summary>
        private readonly List<Delegate> m_listeners = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) m_listeners.Add(d); }
        protected void Remove(Delegate d) { m_listeners.Remove(d); }
        public void RemoveAllListeners() { m_listeners.Clear(); }
        protected void Raise(params object[] args)
        {
            foreach (Delegate d in m_listeners.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction a) => Add(a);
        public void RemoveListener(UnityAction a) => Remove(a);
        public void Invoke() => Raise();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> a) => Add(a);
        public void RemoveListener(UnityAction<T0> a) => Remove(a);
        public void Invoke(T0 a) => Raise(a);
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> a) => Add(a);
        public void RemoveListener(UnityAction<T0, T1> a) => Remove(a);
        public void Invoke(T0 a, T1 b) => Raise(a, b);
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> a) => Add(a);
        public void RemoveListener(UnityAction<T0, T1, T2> a) => Remove(a);
        public void Invoke(T0 a, T1 b, T2 c) => Raise(a, b, c);
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> a) => Add(a);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> a) => Remove(a);
        public void Invoke(T0 a, T1 b, T2 c, T3 d) => Raise(a, b, c, d);
    }
}
