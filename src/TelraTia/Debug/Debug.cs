/*
 * Routes the game's log calls to UnityEngine.Debug at the matching level. The tagged overloads
 * first build "[tag] message" in Format. The format and exception variants pass through the tagged
 * warning and error paths.
 */
namespace TelraTia
{
    /// <summary>
    /// The game's logger: hands on to the engine's log; tagged messages are prefixed with the tag
    /// of the part that logs them.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            UnityEngine.Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            UnityEngine.Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            UnityEngine.Debug.LogError(message);
        }

        public static void Log(string tag, object message)
        {
            UnityEngine.Debug.Log(Format(tag, message));
        }

        public static void LogWarning(string tag, object message)
        {
            UnityEngine.Debug.LogWarning(Format(tag, message));
        }

        /// <summary>
        /// string.Format runs before the tag is added, so braces in the tag are never read as
        /// placeholders.
        /// </summary>
        public static void LogWarningFormat(string tag, string format, params object[] parameters)
        {
            LogWarning(tag, string.Format(format, parameters));
        }

        public static void LogError(string tag, object message)
        {
            UnityEngine.Debug.LogError(Format(tag, message));
        }

        /// <summary>
        /// The exception goes in as the message object, so the error line shows its ToString text
        /// after the tag.
        /// </summary>
        public static void LogException(string tag, System.Exception exception)
        {
            LogError(tag, exception);
        }

        /// <summary>
        /// For example, tag "UI" with message "Ready" gives "[UI] Ready", and a null message gives
        /// "[UI] ".
        /// </summary>
        private static string Format(string tag, object message)
        {
            return "[" + tag + "] " + message;
        }
    }
}
