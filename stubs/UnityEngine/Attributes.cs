// Stands in for the Unity engine: the inspector attributes Header, Range, HideInInspector, SerializeField.
using System;

namespace UnityEngine
{
    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>A non-public field that Instantiate copies.</summary>
    public class SerializeField : Attribute
    {
    }
}
