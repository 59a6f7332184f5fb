using System;

namespace TelraTia
{
    /// <summary>
    /// The tagged game logger under its short name; hands on to TelraTia.Debug.Debudge.
    /// </summary>
    public static class Debudge
    {
        public static void Log(string tag, object message)
        {
            Debug.Debudge.Log(tag, message);
        }

        public static void LogWarning(string tag, object message)
        {
            Debug.Debudge.LogWarning(tag, message);
        }

        public static void LogWarningFormat(string tag, string format, params object[] parameters)
        {
            Debug.Debudge.LogWarningFormat(tag, format, parameters);
        }

        /// <summary>
        /// An untagged error.
        /// </summary>
        public static void LogError(object message)
        {
            Debug.LogError(message);
        }

        public static void LogError(string tag, object message)
        {
            Debug.Debudge.LogError(tag, message);
        }

        public static void LogException(string tag, Exception exception)
        {
            Debug.Debudge.LogException(tag, exception);
        }
    }
}
