using System.Collections;

namespace TelraTia.JsonUtilities
{
    /// <summary>
    /// JSON conversions of hashtables, through LandanoJson.
    /// </summary>
    public static class LandanoJsonExtensions
    {
        public static string toJson(this Hashtable table, bool sortKeys = false)
        {
            return LandanoJson.jsonEncode(table, false, sortKeys);
        }

        /// <summary>
        /// The table that the JSON text holds, or null when it holds no object.
        /// </summary>
        public static Hashtable hashtableFromJson(string json)
        {
            return LandanoJson.jsonDecode(json) as Hashtable;
        }
    }
}
