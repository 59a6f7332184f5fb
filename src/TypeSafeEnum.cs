using System;
using System.Reflection;

/// <summary>
/// An enumeration of class instances: each value is a static readonly field of the derived class,
/// and its Value is the name of that field.
/// </summary>
public abstract class TypeSafeEnum
{
    #region Fields

    private string m_Value;

    #endregion

    #region Properties

    /// <summary>
    /// The name of the static field holding this instance.
    /// </summary>
    public string Value
    {
        get
        {
            if (m_Value == null)
            {
                foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (ReferenceEquals(field.GetValue(null), this))
                    {
                        m_Value = field.Name;
                        break;
                    }
                }
            }
            return m_Value;
        }
    }

    #endregion

    #region Operators

    /// <summary>
    /// An instance stands for its Value wherever text is expected; null stays null.
    /// </summary>
    public static implicit operator string(TypeSafeEnum typeSafeEnum)
    {
        return ReferenceEquals(typeSafeEnum, null) ? null : typeSafeEnum.Value;
    }

    /// <summary>
    /// The Value, so an instance formats as its name, as in file paths and option texts.
    /// </summary>
    public override string ToString()
    {
        return Value;
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// The first instance, among all the TypeSafeEnum types of the game, whose Value is the given
    /// text; null when none is.
    /// </summary>
    protected static TypeSafeEnum ImplicitOperator(string value)
    {
        foreach (Type type in typeof(TypeSafeEnum).Assembly.GetTypes())
        {
            if (!type.IsSubclassOf(typeof(TypeSafeEnum)) || type.ContainsGenericParameters)
            {
                continue;
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                TypeSafeEnum instance = field.GetValue(null) as TypeSafeEnum;
                if (instance != null && instance.Value == value)
                {
                    return instance;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The instance of T whose Value is the given text; null for null text. Text that names no
    /// instance throws.
    /// </summary>
    protected static T CastedImplicitOperator<T>(string value) where T : TypeSafeEnum
    {
        if (value == null)
        {
            return null;
        }
        foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            T instance = field.GetValue(null) as T;
            if (instance != null && instance.Value == value)
            {
                return instance;
            }
        }
        throw new ArgumentException("'" + value + "' is not a " + typeof(T).Name);
    }

    #endregion
}

/// <summary>
/// Marks a string field as holding the Value of a TypeSafeEnum type.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class TypeSafeEnumAttribute : Attribute
{
    #region Fields

    private readonly Type m_Type;

    #endregion

    #region Constructors

    public TypeSafeEnumAttribute(Type type)
    {
        m_Type = type;
    }

    #endregion
}
