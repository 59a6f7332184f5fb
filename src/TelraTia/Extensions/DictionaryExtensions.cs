using System;
using System.Collections;
using System.Globalization;

namespace TelraTia.Extensions
{
    /// <summary>
    /// Typed reads from the loosely typed tables that decoded JSON gives.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Returns the value of a key as T, converting numbers and strings where they convert, or
        /// the default value when the key is missing or its value is not a T.
        /// </summary>
        public static T GetValue<T>(this IDictionary dictionary, object key, T defaultValue = default(T))
        {
            if (dictionary == null || key == null || !dictionary.Contains(key))
            {
                return defaultValue;
            }

            object value = dictionary[key];
            if (value is T)
            {
                return (T)value;
            }

            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (type.IsEnum && value != null)
                {
                    return (T)(value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture)));
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
    }
}
