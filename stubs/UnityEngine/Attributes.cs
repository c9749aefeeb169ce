/*
 * Stand-in for the Unity engine: the inspector attributes the scripts carry. They do nothing here.
 */
using System;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class HideInInspector : Attribute { }

    public class Space : Attribute { }

    public class Header : Attribute
    {
        public Header(string header) { }
    }

    public class Tooltip : Attribute
    {
        public Tooltip(string tooltip) { }
    }

    public class Range : Attribute
    {
        public Range(float min, float max) { }
    }
}
