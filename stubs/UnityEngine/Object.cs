/*
 * Stand-in for the Unity engine: objects, components, behaviours and the transform hierarchy.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // The object and its components go at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Unity's Destroy also removes a single component, but the stub's end-of-frame pass
            // kills only GameObjects, so a component passed here stays.
            Engine.destroyed.Add(obj);
        }

        public static implicit operator bool(Object obj)
        {
            return obj is not null && !obj.destroyed;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            // Unity calls Awake during AddComponent; here Awake and Start wait for the next
            // Engine.Step.
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found)
                    return found;
            return default;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here, while Unity throws.
            return Engine.objects.Find(o => o && o.activeSelf && o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.tag == tag;
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the routine to its first yield; the engine resumes it after each frame's Updates.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine, frame = Engine.Frame };
            if (coroutine.MoveNext())
                Engine.coroutines.Add(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        float wait;

        internal bool MoveNext()
        {
            if (!routine.MoveNext())
                return false;
            wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0;
            return true;
        }

        // Goes on once its yield is over (null: a frame; WaitForSeconds: scaled time; WaitUntil:
        // the predicate); false once the routine has ended.
        internal bool Resume()
        {
            if (routine.Current is WaitUntil until && !until.predicate())
                return true;
            if ((wait -= Time.deltaTime) > 0)
                return true;
            return MoveNext();
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;

        // A child sits at its parent's position plus localPosition times the parent's scale, so a
        // flip (negative x scale) mirrors it.
        public Vector3 position
        {
            get
            {
                if (!parentTransform)
                    return localPosition;
                Vector3 p = parentTransform.position, s = parentTransform.localScale;
                // Unlike Unity, the parent's rotation is ignored; only its position and scale
                // apply.
                return new Vector3(p.x + localPosition.x * s.x, p.y + localPosition.y * s.y, p.z + localPosition.z * s.z);
            }
            set
            {
                if (!parentTransform)
                {
                    localPosition = value;
                    return;
                }
                Vector3 p = parentTransform.position, s = parentTransform.localScale;
                localPosition = new Vector3((value.x - p.x) / s.x, (value.y - p.y) / s.y, (value.z - p.z) / s.z);
            }
        }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                parentTransform = value;
                position = world;
            }
        }

        public Vector3 right
        {
            get
            {
                // Only the z angle counts here, whereas Unity's right uses the full rotation,
                // parents included.
                float angle = eulerAngles.z * MathF.PI / 180;
                return new Vector3(MathF.Cos(angle), MathF.Sin(angle), 0);
            }
        }
    }

    public class ScriptableObject : Object { }

    public class Texture2D : Object { }
}
