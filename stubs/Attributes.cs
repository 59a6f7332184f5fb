// Stand-in for Unity's script attributes (UnityEngine.SerializeField, Header, Tooltip,
// RuntimeInitializeOnLoadMethod, RequireComponent, ... and
// UnityEngine.Serialization.FormerlySerializedAs). Only SerializeField, RequireComponent,
// DisallowMultipleComponent and RuntimeInitializeOnLoadMethod change what the stand-in does.
using System;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class PropertyAttribute : Attribute
    {
    }

    public class TooltipAttribute : PropertyAttribute
    {
        /// <summary>
        /// The tooltip text is dropped in this stub, unlike Unity's TooltipAttribute, which keeps
        /// it in its tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute()
        {
        }

        /// <summary>
        /// The height is ignored here. Unity's SpaceAttribute stores it in its height field, and
        /// its parameterless constructor sets 8.
        /// </summary>
        public SpaceAttribute(float height)
        {
        }
    }

    public class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// Min and max are dropped in this stub. Unity's RangeAttribute keeps them in its min and
        /// max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute()
        {
        }

        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }

    public class MultilineAttribute : PropertyAttribute
    {
        public MultilineAttribute()
        {
        }

        public MultilineAttribute(int lines)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0, BeforeSceneLoad = 1, AfterAssembliesLoaded = 2, BeforeSplashScreen = 3, SubsystemRegistration = 4
    }

    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute()
            : this(RuntimeInitializeLoadType.AfterSceneLoad)
        {
        }

        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
        {
            this.loadType = loadType;
        }

        public RuntimeInitializeLoadType loadType { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        internal readonly Type[] m_Types;

        public RequireComponent(Type requiredComponent)
        {
            m_Types = new[] { requiredComponent };
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Types = new[] { requiredComponent, requiredComponent2 };
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
        {
            m_Types = new[] { requiredComponent, requiredComponent2, requiredComponent3 };
        }
    }

    public class DisallowMultipleComponent : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class ExecuteAlways : Attribute
    {
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }

        public AddComponentMenu(string menuName, int order)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
