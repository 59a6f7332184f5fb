using System;
using System.Collections.Generic;

namespace TelraTia.Patterns.Pooling.Generic
{
    /// <summary>
    /// Keeps released items for reuse; Get creates a new one only when none is free.
    /// </summary>
    public class Pool<T> where T : class
    {
        #region Fields

        private readonly Func<T> m_Create;
        private readonly Stack<T> m_Free = new Stack<T>();

        #endregion

        #region Constructors

        public Pool(Func<T> create)
        {
            m_Create = create;
        }

        #endregion

        #region Public methods

        public T Get()
        {
            return m_Free.Count > 0 ? m_Free.Pop() : m_Create();
        }

        public void Release(T item)
        {
            if (item != null && !m_Free.Contains(item))
            {
                m_Free.Push(item);
            }
        }

        #endregion
    }
}
