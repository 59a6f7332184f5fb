using System.Collections.Generic;

namespace TelraTia.Telemetry.Services
{
    /// <summary>
    /// Conversions of the telemetry services' string parameters for SDKs that take objects.
    /// </summary>
    public static class TelemetryParameterExtensions
    {
        /// <summary>
        /// A new dictionary with the same keys and values, typed as objects; null for null.
        /// </summary>
        public static Dictionary<string, object> ToObjValue(this Dictionary<string, string> parameters)
        {
            if (parameters == null)
            {
                return null;
            }

            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> parameter in parameters)
            {
                values[parameter.Key] = parameter.Value;
            }
            return values;
        }
    }
}
