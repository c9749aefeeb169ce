/*
 * Stand-in for the Unity engine: the host's part (scenes, serialized fields, held keys, animator
 * states) and the frame that calls the scripts' messages. Not Unity's API.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyed = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static string activeScene, pendingScene;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static int Frame { get; private set; }

        public static IEnumerable<GameObject> Objects => objects.Where(o => o);

        public static void Register(string name, Action build)
        {
            scenes[name] = build;
        }

        // Destroys every live object and builds the scene again.
        public static void Load(string name)
        {
            objects.ForEach(Kill);
            objects.Clear();
            coroutines.Clear();
            Physics2D.touches.Clear();
            activeScene = name;
            scenes[name]();
        }

        // Sets a field by name, private ones and those of base classes included, as a scene file does.
        public static void Set(object target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
                if (type.GetField(field, Declared) is FieldInfo info)
                {
                    info.SetValue(target, value);
                    return;
                }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        // The keys held from the next frame on.
        public static void Hold(params KeyCode[] keys)
        {
            Input.held = new HashSet<KeyCode>(keys);
        }

        // A state that setting parameter starts; onStart and onEnd are methods on its object.
        public static void AddState(Animator animator, string name, string parameter, float length, bool unscaled = false, string onStart = null, string onEnd = null)
        {
            animator.states.Add(new Animator.State { name = name, parameter = parameter, length = length, unscaled = unscaled, onStart = onStart, onEnd = onEnd });
        }

        public static void Step()
        {
            Frame++;
            List<MonoBehaviour> behaviours = Live<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            if (Time.timeScale > 0)
            {
                Time.inFixedStep = true;
                foreach (MonoBehaviour b in Live<MonoBehaviour>().ToList())
                    Call(b, "FixedUpdate");
                Physics2D.Step();
                Time.inFixedStep = false;
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>().ToList())
                Call(b, "Update");
            foreach (Animator animator in Live<Animator>().ToList())
                animator.Advance();
            foreach (Coroutine c in coroutines.ToList())
                if (c.frame < Frame && (!c.owner || !Try(c.Resume)))
                    coroutines.Remove(c);
            Input.previous = Input.held;

            foreach (GameObject o in destroyed.OfType<GameObject>())
                Kill(o);
            destroyed.Clear();
            objects.RemoveAll(o => o.destroyed);
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
        }

        // The components of type T on live, active objects.
        internal static IEnumerable<T> Live<T>()
        {
            return objects.Where(o => o && o.activeSelf).SelectMany(o => o.components.OfType<T>());
        }

        // Calls a message on each behaviour of the object that has it.
        internal static void Send(GameObject target, string message, params object[] args)
        {
            foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToList())
                Call(b, message, args);
        }

        // Calls the method of that name, private ones included; an exception is printed and play goes on.
        static void Call(MonoBehaviour b, string message, params object[] args)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, Declared);
                messages[(type, message)] = method;
            }
            if (method != null && b)
                Try(() =>
                {
                    method.Invoke(b, args);
                    return true;
                });
        }

        static bool Try(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException ? e.InnerException : e;
                Console.WriteLine(cause.GetType().Name + ": " + cause.Message);
                return false;
            }
        }

        // The object, its components and its children are gone.
        static void Kill(GameObject o)
        {
            o.destroyed = true;
            o.components.ForEach(c => c.destroyed = true);
            foreach (GameObject child in objects.Where(c => !c.destroyed && ReferenceEquals(c.transform.parent, o.transform)).ToList())
                Kill(child);
        }
    }
}
