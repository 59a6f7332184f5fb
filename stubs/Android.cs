// Stand-in for Unity's UnityEngine.AndroidJavaObject / AndroidJavaClass / AndroidJavaProxy: we are
// not on Android, so calls are only recorded in AndroidJavaObject.Calls and answer default(T).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// Stand-in only: every call made, as "Class.member(arg, ...)" ("new Class(...)" for
        /// constructors, "static Class.member(...)" for static members).
        public static List<string> Calls { get; } = new List<string>();

        private readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
            : this(className)
        {
            Record("new " + className, args);
        }

        internal AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        private static void Record(string what, object[] args)
        {
            var parts = new List<string>();
            foreach (object a in args ?? new object[0])
            {
                parts.Add(a == null ? "null" : Convert.ToString(a, CultureInfo.InvariantCulture));
            }
            Calls.Add(what + "(" + string.Join(", ", parts) + ")");
        }

        public void Call(string methodName, params object[] args) => Record(m_ClassName + "." + methodName, args);

        /// <summary>
        /// Answers default(T) without calling anything, unlike Unity, which invokes the Java method
        /// through JNI and converts its result.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Record(m_ClassName + "." + methodName, args);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args) => Record("static " + m_ClassName + "." + methodName, args);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record("static " + m_ClassName + "." + methodName, args);
            return default(T);
        }

        public T Get<T>(string fieldName)
        {
            Record(m_ClassName + "." + fieldName, null);
            return default(T);
        }

        public void Set<T>(string fieldName, T val) => Record(m_ClassName + "." + fieldName + "=", new object[] { val });

        public T GetStatic<T>(string fieldName)
        {
            Record("static " + m_ClassName + "." + fieldName, null);
            return default(T);
        }

        public void SetStatic<T>(string fieldName, T val) => Record("static " + m_ClassName + "." + fieldName + "=", new object[] { val });

        /// <summary>
        /// Zero here, whereas Unity returns the JNI reference to the Java object.
        /// </summary>
        public IntPtr GetRawObject() => IntPtr.Zero;

        public IntPtr GetRawClass() => IntPtr.Zero;

        /// <summary>
        /// Empty here, unlike Unity, whose Dispose releases the Java reference.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }
    }
}
