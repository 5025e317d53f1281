// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Serialization): editor-only attributes that
// shape the inspector, and SerializedScriptableObject, a plain ScriptableObject here.
using System;

namespace Sirenix.OdinInspector
{
    public enum ObjectFieldAlignment { Left, Center, Right }

    public class HorizontalGroupAttribute : Attribute
    {
        public float LabelWidth;
        public HorizontalGroupAttribute(string group, float width = 0) { }
    }

    public class VerticalGroupAttribute : Attribute
    {
        public VerticalGroupAttribute(string groupId) { }
    }

    public class HideLabelAttribute : Attribute { }

    public class PreviewFieldAttribute : Attribute
    {
        public PreviewFieldAttribute(float height, ObjectFieldAlignment alignment) { }
    }
}

namespace Sirenix.Serialization
{
    public class SerializedScriptableObject : UnityEngine.ScriptableObject { }
}
