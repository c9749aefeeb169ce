/*
 * Stand-in for the Unity engine: time, keyboard input, coroutine yields and the console.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each frame lasts fixedDeltaTime scaled by timeScale, and axis and button names are ignored,
    /// so any axis reads A and D and any button reads Space, unlike Unity.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        internal static bool inFixedStep;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : fixedDeltaTime * timeScale;
    }

    public enum KeyCode { A, D, S, Space }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>();

        public static bool anyKeyDown => !held.IsSubsetOf(previous);

        public static bool GetKey(KeyCode key) => held.Contains(key);

        // "Horizontal": D is 1, A is -1.
        public static float GetAxisRaw(string axisName) => (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);

        // "Jump" is Space.
        public static bool GetButton(string buttonName) => GetKey(KeyCode.Space);

        public static bool GetButtonDown(string buttonName) => GetKey(KeyCode.Space) && !previous.Contains(KeyCode.Space);
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }
    }
}
