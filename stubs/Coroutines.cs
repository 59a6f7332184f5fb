// Stand-in for Unity's coroutine types (Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, WaitUntil, WaitWhile, CustomYieldInstruction, AsyncOperation) and the
// scheduler that resumes coroutines and runs Invoke calls each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitTime;
        internal int m_EndOfFrameTicket;
        internal bool m_Done;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_End = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_End < 0f)
                {
                    m_End = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < m_End)
                {
                    return true;
                }
                m_End = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitUntil(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;

        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }

        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;
        internal Action m_Work;
        internal int m_RequestFrame;
        private bool m_AllowSceneActivation = true;

        public bool isDone { get; private set; }

        public float progress { get; internal set; }

        public int priority { get; set; }

        public bool allowSceneActivation
        {
            get => m_AllowSceneActivation;
            set => m_AllowSceneActivation = value;
        }

        // Raised when the operation completes; added after completion, it is called at once.
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    m_Completed += value;
                }
            }
            remove
            {
                m_Completed -= value;
            }
        }

        internal void Complete()
        {
            if (isDone)
            {
                return;
            }
            progress = 1f;
            isDone = true;
            Action<AsyncOperation> handler = m_Completed;
            m_Completed = null;
            if (handler != null)
            {
                try
                {
                    handler(this);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    // The coroutine and Invoke scheduler.
    internal static class Coroutines
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        private static readonly List<Coroutine> s_Running = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static int s_EndOfFramePass;

        internal static void Clear()
        {
            foreach (Coroutine c in s_Running)
            {
                c.m_Done = true;
            }
            s_Running.Clear();
            s_Invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine };
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c) => Finish(c);

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (c.m_Owner == owner && ReferenceEquals(c.m_Root, routine))
                {
                    Finish(c);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (ReferenceEquals(c.m_Owner, owner))
                {
                    Finish(c);
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            if (c.m_Done)
            {
                return;
            }
            c.m_Done = true;
            c.m_Stack.Clear();
            s_Running.Remove(c);
            // Coroutines waiting on this one continue now.
            foreach (Coroutine waiter in c.m_Waiters.ToArray())
            {
                if (!waiter.m_Done && ReferenceEquals(waiter.m_Wait, c))
                {
                    Step(waiter);
                }
            }
            c.m_Waiters.Clear();
        }

        // Runs the coroutine until its next real wait.
        private static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                // In this stub, an owner that is destroyed or inactive ends the coroutine quietly,
                // including on its first step. In Unity, StartCoroutine on an inactive game object
                // logs an error and starts nothing.
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                if (y is IEnumerator)
                {
                    c.m_Stack.Push((IEnumerator)y);
                    continue;
                }
                Coroutine other = y as Coroutine;
                if (other != null)
                {
                    if (other.m_Done)
                    {
                        continue;
                    }
                    other.m_Waiters.Add(c);
                    return;
                }
                AsyncOperation op = y as AsyncOperation;
                if (op != null && op.isDone)
                {
                    continue;
                }
                WaitForSeconds wait = y as WaitForSeconds;
                if (wait != null)
                {
                    c.m_WaitTime = Time.time + wait.m_Seconds;
                }
                if (y is WaitForEndOfFrame)
                {
                    c.m_EndOfFrameTicket = s_EndOfFramePass;
                }
                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            object w = c.m_Wait;
            if (w is Coroutine || w is WaitForEndOfFrame)
            {
                return false;
            }
            AsyncOperation op = w as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            if (Time.frameCount <= c.m_WaitFrame)
            {
                return false;
            }
            return !(w is WaitForSeconds) || Time.time >= c.m_WaitTime;
        }

        // After Update: resumes coroutines whose wait is over.
        internal static void ResumeFramePass()
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (!c.m_Done && Ready(c))
                {
                    Step(c);
                }
            }
        }

        // After LateUpdate: resumes coroutines that yielded WaitForEndOfFrame before this pass.
        internal static void EndOfFramePass()
        {
            int pass = s_EndOfFramePass++;
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (!c.m_Done && c.m_Wait is WaitForEndOfFrame && c.m_EndOfFrameTicket <= pass)
                {
                    Step(c);
                }
            }
        }

        #region Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) => s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Due = Time.time + Math.Max(0f, delay), Repeat = repeat });

        internal static void CancelInvokes(MonoBehaviour owner, string method) => s_Invokes.RemoveAll(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method) => s_Invokes.Exists(e => ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.Due > Time.time || !s_Invokes.Contains(e))
                {
                    continue;
                }
                if (e.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Due += e.Repeat;
                }
                else
                {
                    s_Invokes.Remove(e);
                }
                MethodInfo m = Lifecycle.FindMethod(e.Owner.GetType(), e.Method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    continue;
                }
                try
                {
                    m.Invoke(e.Owner, null);
                }
                catch (TargetInvocationException ex)
                {
                    Debug.LogException(ex.InnerException ?? ex);
                }
            }
        }

        #endregion
    }
}
