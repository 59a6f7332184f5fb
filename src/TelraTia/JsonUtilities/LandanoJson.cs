/*
 * Decodes JSON text through Newtonsoft's token tree into plain collections, and encodes such
 * values back by walking them with a JsonTextWriter. jsonDecode reads one token tree, and ToObject
 * maps each token to its plain type. jsonEncode hands the value to Write, which recurses and
 * returns false on the first value it cannot write; jsonEncode then returns null.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelraTia.JsonUtilities
{
    /// <summary>
    /// Converts JSON text to and from Hashtable (objects), ArrayList (arrays), double (numbers),
    /// string, bool and null.
    /// </summary>
    public static class LandanoJson
    {
        #region Public methods

        /// <summary>
        /// Decodes JSON text; returns null when the text is not valid JSON.
        /// </summary>
        public static object jsonDecode(string json)
        {
            // Null and empty text give null, just as malformed text does, so callers cannot tell
            // them apart.
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            try
            {
                // DateParseHandling.None keeps date-like strings as strings, and
                // FloatParseHandling.Double reads fractions as doubles rather than decimals.
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
                {
                    return ToObject(JToken.ReadFrom(reader));
                }
            }
            catch (JsonException)
            {
                // JsonReaderException derives from JsonException, so malformed text ends here as
                // null.
                return null;
            }
        }

        /// <summary>
        /// Encodes a value as JSON text; returns null when the value holds something that JSON cannot hold.
        /// </summary>
        public static string jsonEncode(object json, bool prettyPrint = false, bool sortKeys = false)
        {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None })
            {
                // On failure the partly written text is dropped, and the writer is still disposed
                // by the using block.
                if (!Write(writer, json, sortKeys))
                {
                    return null;
                }
            }
            return text.ToString();
        }

        #endregion

        #region Private methods

        private static object ToObject(JToken token)
        {
            // Integer and Float tokens both become double, so 3 decodes as 3.0, and integers above
            // 2^53 lose precision.
            switch (token.Type)
            {
                case JTokenType.Object:
                    var table = new Hashtable();
                    foreach (var property in ((JObject)token).Properties())
                    {
                        table[property.Name] = ToObject(property.Value);
                    }
                    return table;
                case JTokenType.Array:
                    // Elements are converted in order, with nested arrays and objects converted
                    // recursively.
                    return new ArrayList(token.Select(ToObject).ToList());
                case JTokenType.Integer:
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    // String tokens land here and come back as their text.
                    return token.ToString();
            }
        }

        private static bool Write(JsonTextWriter writer, object value, bool sortKeys)
        {
            // Order matters: a string is IEnumerable and a Hashtable is both IDictionary and
            // IEnumerable, so both must be caught before the IEnumerable branch.
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value is string || value is char || value is Enum)
            {
                // Enums are written as their names, and a char as a one-character string.
                writer.WriteValue(value.ToString());
            }
            else if (value is bool)
            {
                writer.WriteValue((bool)value);
            }
            else if (value is IDictionary)
            {
                var dictionary = (IDictionary)value;
                var keys = dictionary.Keys.Cast<object>().Select(k => k.ToString());
                writer.WriteStartObject();
                // With sortKeys, keys are ordered by ordinal comparison, so "B" comes before "a".
                foreach (var key in sortKeys ? keys.OrderBy(k => k, StringComparer.Ordinal) : keys)
                {
                    writer.WritePropertyName(key);
                    if (!Write(writer, dictionary[key], sortKeys))
                    {
                        // A nested value that cannot be written stops the whole walk at once.
                        return false;
                    }
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (var item in (IEnumerable)value)
                {
                    if (!Write(writer, item, sortKeys))
                    {
                        return false;
                    }
                }
                writer.WriteEndArray();
            }
            else if (value is float || value is double || value is decimal)
            {
                // Floats are widened to double before the "R" format, so 0.1f is written as
                // 0.10000000149011612, while 0.1 as a double stays 0.1.
                writer.WriteRawValue(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is IConvertible)
            {
                // Other convertible values, such as ints, are written raw as invariant text: 42
                // gives 42.
                writer.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                // Any other type fails the whole encoding.
                return false;
            }
            return true;
        }

        #endregion
    }
}
