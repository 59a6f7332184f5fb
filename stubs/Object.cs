// Stand-in for Unity's UnityEngine.Object: identity, name, fake-null after Destroy, Destroy,
// DontDestroyOnLoad, Instantiate (as a copy) and the FindObjectsOfType family.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId;

        internal int m_InstanceId = ++s_NextInstanceId;
        internal bool m_Destroyed;
        internal string m_Name;
        // Resource path the object was loaded from (written back by JsonUtility.ToJson).
        internal string m_ResourcePath;

        public string name
        {
            get => GetObjectName();
            set => SetObjectName(value);
        }

        internal virtual string GetObjectName() => m_Name ?? "";

        internal virtual void SetObjectName(string value) => m_Name = value;

        public int GetInstanceID() => m_InstanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override int GetHashCode() => m_InstanceId;

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (other != null && ReferenceEquals(o, null))
            {
                return false;
            }
            return this == o;
        }

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        #region Destroy

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (t > 0f)
            {
                EngineLoop.ScheduleDestroy(obj, Time.time + t);
                return;
            }
            // The base DestroyNow marks the object destroyed at once, so it compares equal to null
            // from this call on, whereas Unity keeps it alive until the end of the current frame's
            // update loop.
            obj.DestroyNow();
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// allowDestroyingAssets is ignored, so an asset is destroyed here as well, while Unity
        /// refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj))
            {
                return;
            }
            obj.DestroyNow();
            EngineLoop.RemoveDestroyed();
        }

        // Marks the object destroyed and runs its callbacks; physical removal happens at the end
        // of the frame (EngineLoop.RemoveDestroyed).
        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
            Resources.Forget(this);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_SceneHandle = SceneManagement.SceneManager.DontDestroyOnLoadHandle;
        }

        #endregion

        #region Instantiate

        public static Object Instantiate(Object original) => Clone(original, null, false, null, null);

        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, position, rotation);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, false, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, position, rotation);

        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            if (sourceGo == null && original is Component)
            {
                sourceGo = ((Component)original).gameObject;
            }
            if (sourceGo == null)
            {
                return CloneAsset(original);
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = SerializedCopy.CopyHierarchy(sourceGo, map);
            copy.name = sourceGo.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParentSilently(parent, worldStays);
            }
            else
            {
                copy.m_SceneHandle = SceneManagement.SceneManager.ActiveHandleForNewObject();
            }
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            if (rotation.HasValue)
            {
                copy.transform.rotation = rotation.Value;
            }
            if (copy.activeInHierarchy)
            {
                Lifecycle.Activate(copy);
            }
            return (Object)map[original];
        }

        private static Object CloneAsset(Object original)
        {
            Object copy;
            if (original is ScriptableObject)
            {
                copy = (Object)Activator.CreateInstance(original.GetType(), true);
                SerializedCopy.CopyFields(original, copy, null);
            }
            else if (original is Material)
            {
                copy = new Material((Material)original);
            }
            else
            {
                copy = (Object)original.MemberwiseClone();
                copy.m_InstanceId = ++s_NextInstanceId;
            }
            copy.m_Destroyed = false;
            copy.m_ResourcePath = null;
            copy.name = original.name + "(Clone)";
            ScriptableObject so = copy as ScriptableObject;
            if (so != null)
            {
                ScriptableObject.Register(so);
            }
            return copy;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<object>();
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                foreach (ScriptableObject so in ScriptableObject.s_All)
                {
                    if (!so.m_Destroyed && type.IsInstanceOfType(so))
                    {
                        found.Add(so);
                    }
                }
            }
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy || !go.scene.isLoaded)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }

        #endregion
    }
}
