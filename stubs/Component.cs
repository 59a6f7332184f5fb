// Stand-in for Unity's UnityEngine.Component, Behaviour and Transform (hierarchy and a simple
// position/rotation/scale model: world = parent position + parent rotation * (parent scale * local)).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

        internal override string GetObjectName() => m_GameObject != null ? m_GameObject.name : base.GetObjectName();

        internal override void SetObjectName(string value)
        {
            if (m_GameObject != null)
            {
                m_GameObject.name = value;
            }
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);

        internal override void DestroyNow()
        {
            if (this is Transform && !m_GameObject.m_BeingDestroyed)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    OnEnabledChanged();
                }
            }
        }

        public bool isActiveAndEnabled => !m_Destroyed && m_Enabled && m_GameObject.activeInHierarchy;

        internal virtual void OnEnabledChanged()
        {
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Vector3 m_LocalPosition;
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Vector3 m_LocalScale = Vector3.one;

        protected internal Transform()
        {
        }

        // Takes the place of another transform (see GameObject.ReplaceTransform).
        internal void CopyFrom(Transform other)
        {
            m_Parent = other.m_Parent;
            m_Children.AddRange(other.m_Children);
            m_Children.ForEach(c => c.m_Parent = this);
            if (m_Parent != null)
            {
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(other)] = this;
            }
            other.m_Children.Clear();
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }

        #region Hierarchy

        public Transform parent { get => m_Parent; set => SetParent(value, true); }
        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            SetParentSilently(p, worldPositionStays);
            Lifecycle.ActiveChanged(gameObject, was);
        }

        internal void SetParentSilently(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }
            for (Transform t = p; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            int sceneHandle = root.gameObject.m_SceneHandle;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            if (p == null)
            {
                // A new root stays in the scene it was in.
                gameObject.m_SceneHandle = sceneHandle;
            }
            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                m_LocalScale = p == null ? worldScale : Divide(worldScale, p.lossyScale);
            }
        }

        public void DetachChildren()
        {
            foreach (Transform c in m_Children.ToArray())
            {
                c.SetParent(null, true);
            }
        }

        /// A child by name, or by a path such as "A/B"; inactive children included.
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current?.m_Children.Find(c => !c.m_Destroyed && c.name == part);
            }
            return current;
        }

        /// <summary>
        /// A root transform always gives 0 in this stub. In Unity, a root's sibling index is its
        /// place among the scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : 0;

        /// <summary>
        /// A root transform is left where it is, because the stub orders only children of a parent.
        /// Unity also reorders a root among the scene's root objects.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
            }
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        // Walks the live child list by index, as Unity does.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }

        #endregion

        #region Position, rotation, scale

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value.normalized; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        /// <summary>
        /// The stub scales each axis by lossyScale and then applies the combined rotation. So when
        /// a parent has non-uniform scale and its child is rotated, no skew appears. Unity
        /// multiplies full matrices, and in that case its points are skewed.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public void SetPositionAndRotation(Vector3 p, Quaternion r)
        {
            rotation = r;
            position = p;
        }

        private static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);

        #endregion
    }

    public class UnityException : Exception
    {
        public UnityException(string message)
            : base(message)
        {
        }
    }
}
