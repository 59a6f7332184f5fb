// Stand-in for Unity's UnityEngine.GameObject: components, active state, tag/layer, scene and Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every GameObject not yet physically removed, in creation order.
        internal static readonly List<GameObject> s_All = new List<GameObject>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal int m_SceneHandle;
        internal bool m_BeingDestroyed;
        private Transform m_Transform;
        private string m_Tag = "Untagged";

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
            : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, true)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        // placeInActiveScene is false for the copies Instantiate builds.
        internal GameObject(string name, bool placeInActiveScene)
        {
            m_Name = name;
            m_Transform = new Transform();
            AttachComponent(m_Transform);
            s_All.Add(this);
            m_SceneHandle = placeInActiveScene ? SceneManager.ActiveHandleForNewObject() : 0;
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is kept as the tag, and null or empty becomes Untagged. Unity accepts only
        /// tags defined in the project's tag list and throws for any other.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// Any int is stored, whereas Unity accepts layers 0 to 31 only and logs an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && !m_Destroyed && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(m_Transform.root.gameObject.m_SceneHandle);
        /// <summary>
        /// A plain string comparison, so an undefined tag just gives false here, while Unity logs
        /// an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Lifecycle.ActiveChanged(this, was);
        }

        #region Components

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour)
            {
                MonoBehaviour.s_All.Add((MonoBehaviour)c);
            }
        }

        // Puts a RectTransform (or another Transform subtype) in place of the current transform.
        internal void ReplaceTransform(Transform replacement)
        {
            replacement.CopyFrom(m_Transform);
            m_Components[m_Components.IndexOf(m_Transform)] = replacement;
            replacement.m_GameObject = this;
            m_Transform.m_Destroyed = true;
            m_Transform = replacement;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add a component of type " + componentType.FullName);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsInstanceOfType(m_Transform))
                {
                    ReplaceTransform((Transform)Activator.CreateInstance(componentType, true));
                }
                return m_Transform;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogWarning("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added.");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in req.m_Types)
                {
                    if (GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            if (activeInHierarchy && c is MonoBehaviour)
            {
                ((MonoBehaviour)c).Wake();
            }
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.Find(c => !c.m_Destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => Collect<T>(false, true);
        public Component[] GetComponents(Type type) => Array.ConvertAll(Collect<object>(false, true, type), o => (Component)o);
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(true, includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Array.ConvertAll(Collect<object>(true, includeInactive, type), o => (Component)o);

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            object[] all = Collect<object>(true, includeInactive, type);
            return all.Length > 0 ? (Component)all[0] : null;
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(Collect<T>(true, includeInactive));
        }

        // Components of the type on this object (and below it), skipping inactive objects unless asked.
        private T[] Collect<T>(bool children, bool includeInactive, Type type = null)
        {
            var results = new List<T>();
            CollectInto(results, type ?? typeof(T), children, includeInactive);
            return results.ToArray();
        }

        private void CollectInto<T>(List<T> results, Type type, bool children, bool includeInactive)
        {
            if (m_Destroyed || (!includeInactive && !activeInHierarchy))
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    results.Add((T)(object)c);
                }
            }
            for (int i = 0; children && i < m_Transform.m_Children.Count; i++)
            {
                m_Transform.m_Children[i].gameObject.CollectInto(results, type, true, includeInactive);
            }
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                Component c = includeInactive || t.gameObject.activeInHierarchy ? t.gameObject.GetComponent(typeof(T)) : null;
                if (c != null)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        #endregion

        internal override void DestroyNow()
        {
            if (m_Destroyed || m_BeingDestroyed)
            {
                return;
            }
            m_BeingDestroyed = true;
            if (activeInHierarchy)
            {
                Lifecycle.Deactivate(this);
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in m_Components.ToArray())
            {
                c.DestroyNow();
            }
            base.DestroyNow();
        }

        /// An active GameObject by name, or by a path such as "Parent/Child" ("/Root/Child" from a root).
        public static GameObject Find(string name)
        {
            string[] parts = (name ?? "").TrimStart('/').Split('/');
            foreach (GameObject go in s_All.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy || !go.scene.isLoaded || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--)
                {
                    t = t.parent;
                }
                if (i < 0 && (!name.StartsWith("/") || t.parent == null))
                {
                    return go;
                }
            }
            return null;
        }
    }
}
