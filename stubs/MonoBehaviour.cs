// Stand-in for Unity's UnityEngine.MonoBehaviour and ScriptableObject: the message methods
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) found by reflection,
// coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Every MonoBehaviour not yet physically removed, in creation order.
        internal static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();

        internal bool m_Awoken;
        internal bool m_Live;
        internal bool m_Started;

        internal void Wake()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (!m_Awoken)
            {
                m_Awoken = true;
                Lifecycle.Send(this, "Awake");
            }
            if (m_Enabled && !m_Destroyed && gameObject.activeInHierarchy)
            {
                SetLive(true);
            }
        }

        internal void Sleep()
        {
            SetLive(false);
            Coroutines.StopAll(this);
        }

        internal void SetLive(bool live)
        {
            if (live == m_Live)
            {
                return;
            }
            m_Live = live;
            Lifecycle.Send(this, live ? "OnEnable" : "OnDisable");
        }

        internal override void OnEnabledChanged()
        {
            if (m_Awoken && gameObject.activeInHierarchy)
            {
                SetLive(m_Enabled);
            }
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            SetLive(false);
            Coroutines.StopAll(this);
            Coroutines.CancelInvokes(this, null);
            if (m_Awoken)
            {
                Lifecycle.Send(this, "OnDestroy");
            }
            base.DestroyNow();
        }

        #region Coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (m_Destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                Coroutines.Stop(routine);
            }
        }

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);

        public void StopAllCoroutines() => Coroutines.StopAll(this);

        #endregion

        #region Invoke

        public void Invoke(string methodName, float time) => Coroutines.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Coroutines.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Coroutines.CancelInvokes(this, null);

        public void CancelInvoke(string methodName) => Coroutines.CancelInvokes(this, methodName);

        public bool IsInvoking() => Coroutines.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => Coroutines.IsInvoking(this, methodName);

        #endregion
    }

    public class ScriptableObject : Object
    {
        // Every live ScriptableObject (for FindObjectsOfType).
        internal static readonly List<ScriptableObject> s_All = new List<ScriptableObject>();

        private bool m_Enabled;

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = CreateUnawakened(type);
            Register(so);
            return so;
        }

        // Creates the instance without Awake/OnEnable, so fields can be filled first.
        internal static ScriptableObject CreateUnawakened(Type type)
        {
            if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Instance of " + type.FullName + " couldn't be created.");
                return null;
            }
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal static void Register(ScriptableObject so)
        {
            s_All.Add(so);
            Lifecycle.Send(so, "Awake");
            so.m_Enabled = true;
            Lifecycle.Send(so, "OnEnable");
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
            {
                return;
            }
            if (m_Enabled)
            {
                m_Enabled = false;
                Lifecycle.Send(this, "OnDisable");
            }
            Lifecycle.Send(this, "OnDestroy");
            base.DestroyNow();
            s_All.Remove(this);
        }

        /// <summary>
        /// Empty here. In the Unity editor, SetDirty marks the object as changed so that the change
        /// is saved.
        /// </summary>
        public void SetDirty()
        {
        }
    }

    // Finds and calls message methods by name.
    internal static class Lifecycle
    {
        private const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> s_Cache = new Dictionary<(Type, string), MethodInfo>();
        private static readonly Dictionary<string, Type> s_TypeCache = new Dictionary<string, Type>();

        // The most derived parameterless instance method of that name, any visibility.
        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo m;
            if (!s_Cache.TryGetValue((type, name), out m))
            {
                m = FindMethod(type, name, 0);
                s_Cache[(type, name)] = m;
            }
            return m;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(k_Flags))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static bool Has(Object target, string name) => Find(target.GetType(), name) != null;

        // Calls the message if declared; an exception is logged as Unity does. Returns the result.
        internal static object Send(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // Runs the activation or deactivation callbacks after activeInHierarchy may have changed.
        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (wasActive && !now)
            {
                Deactivate(go);
            }
            else if (!wasActive && now)
            {
                Activate(go);
            }
        }

        // The GameObject has just become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed)
                {
                    mb.Wake();
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (go.activeInHierarchy && child.gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        // The GameObject has just become inactive in the hierarchy.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.Sleep();
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Deactivate(child.gameObject);
                }
            }
        }

        // Runs Start for every live behaviour that has not started yet.
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in MonoBehaviour.s_All.ToArray())
                {
                    if (!mb.m_Started && mb.m_Live && !mb.m_Destroyed)
                    {
                        any = true;
                        mb.m_Started = true;
                        IEnumerator routine = Send(mb, "Start") as IEnumerator;
                        if (routine != null && mb.gameObject.activeInHierarchy)
                        {
                            mb.StartCoroutine(routine);
                        }
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in MonoBehaviour.s_All.ToArray())
            {
                if (mb.m_Started && mb.m_Live && !mb.m_Destroyed && Has(mb, name))
                {
                    Send(mb, name);
                }
            }
        }

        // Resolves a class by full or short name across the loaded assemblies.
        internal static Type FindType(string name)
        {
            Type found;
            if (s_TypeCache.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                found = found ?? Array.Find(types, t => t != null && (t.FullName == name || t.Name == name));
            }
            return s_TypeCache[name] = found;
        }
    }
}
