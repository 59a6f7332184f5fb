using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace TelraTia.JsonUtilities
{
    /// <summary>
    /// JSON helpers that Newtonsoft.Json's JsonConvert lacks.
    /// </summary>
    public static class JsonConvert
    {
        /// <summary>
        /// Lists every leaf value of a JSON text under its path (such as "Items[1].Name"), which
        /// JToken.SelectToken reads back.
        /// </summary>
        public static Dictionary<string, object> FlattenJson(string json)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (JToken token in JToken.Parse(json).SelectTokens("$..*"))
            {
                JValue value = token as JValue;
                if (value != null)
                {
                    values[value.Path] = value.Value;
                }
            }
            return values;
        }
    }
}
