// Stand-in for Unity's UnityEngine.Debug (to the console: Log to stdout, warnings and errors to
// stderr with a "Warning: " / "Error: " prefix) and UnityEngine.Assertions.Assert (throws
// AssertionException).
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4
    }

    public static class Debug
    {
        /// Stand-in only: raised for every message, so tests can watch the log.
        public static event Action<LogType, string> Logged;

        /// Settable in the stand-in; false as in a release build.
        public static bool isDebugBuild { get; set; }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log)
            {
                Console.Out.WriteLine(text);
            }
            else
            {
                Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : "Error: ") + text);
            }
            Logged?.Invoke(type, text);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is dropped in this stub. In Unity it links the console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        /// <summary>
        /// This stub writes the failure in every build. Unity's Debug.Assert is conditional on
        /// UNITY_ASSERTIONS, so release builds strip its calls.
        /// </summary>
        public static void Assert(bool condition, object message = null)
        {
            if (!condition)
            {
                Write(LogType.Assert, message ?? "Assertion failed");
            }
        }

        /// <summary>
        /// Nothing is drawn in this stub. Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true)
        {
        }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage)
            : base(userMessage == null ? message : message + "\n" + userMessage)
        {
        }
    }

    public static class Assert
    {
        private static void Check(bool ok, string message, string userMessage)
        {
            if (!ok)
            {
                throw new AssertionException("Assertion failure. " + message, userMessage);
            }
        }

        // A destroyed UnityEngine.Object counts as null, as its == operator says.
        private static bool IsNullValue(object value) => value is Object ? (Object)value == null : value == null;

        /// <summary>
        /// These checks run in every build of this stub. Unity's Assert methods are conditional on
        /// UNITY_ASSERTIONS and are stripped when it is not defined.
        /// </summary>
        public static void IsTrue(bool condition, string message = null) => Check(condition, "Value was False", message);
        public static void IsFalse(bool condition, string message = null) => Check(!condition, "Value was True", message);
        public static void IsNull(object value, string message = null) => Check(IsNullValue(value), "Value was not Null", message);
        public static void IsNotNull(object value, string message = null) => Check(!IsNullValue(value), "Value was Null", message);
        public static void AreEqual<T>(T expected, T actual, string message = null) => Check(Equals(expected, actual), "Values are not equal: " + expected + " != " + actual, message);
        public static void AreNotEqual<T>(T expected, T actual, string message = null) => Check(!Equals(expected, actual), "Values are equal: " + expected, message);
    }
}
