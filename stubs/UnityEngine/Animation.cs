/*
 * Stand-in for the Unity engine: sprite colour and an animator that keeps its parameters and plays
 * the states the host gives it, with their animation events.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;

        public bool IsName(string name)
        {
            return this.name == name;
        }
    }

    public class Animator : Behaviour
    {
        internal class State
        {
            public string name, parameter, onStart, onEnd;
            public float length;
            public bool unscaled;
        }

        internal List<State> states = new List<State>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        State current;
        float time;

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
            // Unity's animator feeds parameters only to its controller's transitions. This stub
            // instead starts the state registered for the parameter when it is set (above 0 for a
            // float) and leaves it when it is cleared.
            Hold(name, value > 0);
        }

        public float GetFloat(string name) => floats.GetValueOrDefault(name);

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            Hold(name, value);
        }

        public bool GetBool(string name) => bools.GetValueOrDefault(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { name = current?.name, normalizedTime = time };
        }

        // Setting a state's parameter starts it at normalizedTime 0; clearing it leaves the state.
        void Hold(string parameter, bool set)
        {
            State state = states.Find(s => s.parameter == parameter);
            if (state == null)
                return;
            if (set && state != current)
            {
                current = state;
                time = 0;
                Event(state.onStart);
            }
            else if (!set && state == current)
                current = null;
        }

        internal void Advance()
        {
            if (current == null)
                return;
            float before = time;
            time += (current.unscaled ? Time.fixedDeltaTime : Time.deltaTime) / current.length;
            if (before < 1 && time >= 1)
                Event(current.onEnd);
        }

        void Event(string method)
        {
            if (method != null)
                Engine.Send(gameObject, method);
        }
    }
}
