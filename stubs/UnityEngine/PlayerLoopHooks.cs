// Stand-in for Unity's player loop seams: where the other stand-ins hook into each frame.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The frame runs: Physics (Time.deltaTime already set), Update, coroutines, AfterUpdate
    /// (tweens), LateUpdate. Reset runs when a fresh world is made, so each stand-in clears its
    /// static state there.
    /// </summary>
    public static partial class PlayerLoopHooks
    {
        public static event Action Physics;
        public static event Action AfterUpdate;
        public static event Action Reset;

        internal static void RunPhysics() { Physics?.Invoke(); }
        internal static void RunAfterUpdate() { AfterUpdate?.Invoke(); }
        internal static void RunReset() { Reset?.Invoke(); }
    }
}
