using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.Boutique.Payoff
{
    /// <summary>
    /// Container for all AnimationHelper objects
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="S"></typeparam>
    [Serializable]
    public class AnimationHelperContainer<T, S> where T : AnimationHelper<S> where S : UnityEngine.Object
    {
        /// <summary>
        /// Initialize applies StartValues, which also start the first segment. Each entry in Values
        /// ends a segment lasting its Time. EndValues are snapped to once the total time has
        /// passed.
        /// </summary>
        public T StartValues;
        public List<T> Values;
        public T EndValues;

        private Action m_OnAnimationDone;

        /// <summary>
        /// If this object is currently animating
        /// </summary>
        public bool IsAnimating
        {
            get
            {
                return m_IsAnimating;
            }
        }

        /// <summary>
        /// Start time of the animation
        /// </summary>
        private float m_StartTime;
        private bool m_IsAnimating;
        private S m_ObjectToAffect;
        private float m_TotalTime;
        private float m_PreviousTime;
        private T m_PreviousValues;

        /// <summary>
        /// Initialize the animator
        /// Should be called in Awake/Start
        /// </summary>
        /// <param name="objectToAffect"></param>
        public void Initialize(S objectToAffect)
        {
            m_ObjectToAffect = objectToAffect;
            // Using the same value as both ends with ratio 1 applies StartValues exactly.
            SetValues(m_ObjectToAffect, StartValues, StartValues, 1);
        }

        /// <summary>
        /// startTime is measured in Time.time seconds. Any earlier callback is replaced.
        /// </summary>
        public void StartAnimation(float startTime, Action onAnimationDone)
        {
            m_OnAnimationDone = onAnimationDone;
            m_StartTime = startTime;
            m_IsAnimating = true;
        }

        public void UpdateAnimation()
        {
            if (!m_IsAnimating)
            {
                return;
            }

            // Recomputed every frame. Example: Times of 0.5 and 1.0, started at t=10. At t=11.0
            // the second segment (10.5 to 11.5) is active and blends Values[0] to Values[1] at
            // (11.0-10.5)/1.0 = 0.5.
            m_TotalTime = 0;
            m_PreviousTime = 0;
            m_PreviousValues = StartValues;
            for (int i = 0; i < Values.Count; i++)
            {
                m_TotalTime += Values[i].Time;

                if (Time.time < m_StartTime + m_TotalTime)
                {
                    if (i > 0)
                    {
                        m_PreviousValues = Values[i - 1];
                    }

                    SetValues(m_ObjectToAffect, m_PreviousValues, Values[i], (Time.time - (m_StartTime + m_PreviousTime)) / (m_TotalTime - m_PreviousTime));
                    m_PreviousTime = m_TotalTime;

                    break;
                }

                m_PreviousTime = m_TotalTime;
            }

            // When Values is empty the total is 0, so the first update finishes at once and snaps
            // to EndValues.
            m_TotalTime = 0;
            Values.ForEach(x => m_TotalTime += x.Time);
            if (Time.time >= m_TotalTime + m_StartTime)
            {
                OnAnimationDone();
            }
        }

        /// <summary>
        /// Implement on each class to describe how the animation takes place
        /// </summary>
        /// <param name="fromValue"></param>
        /// <param name="toValue"></param>
        /// <param name="ratio"></param>
        protected virtual void SetValues(S objectToAffect, T fromValue, T toValue, float ratio) { }

        private void OnAnimationDone()
        {
            // Cleared before the callback so GiftState's all-done check already sees this
            // container as finished, and so a callback that starts the animation again keeps
            // its new callback.
            m_IsAnimating = false;
            SetValues(m_ObjectToAffect, EndValues, EndValues, 1);
            if (m_OnAnimationDone != null)
            {
                Action onAnimationDone = m_OnAnimationDone;
                m_OnAnimationDone = null;
                onAnimationDone();
            }
        }
    }
}
