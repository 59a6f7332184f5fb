using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TelraTia.LandanoAnimations
{
    /// <summary>
    /// Plays the animation clips of a character's or an object's sprites over frames. A clip plays
    /// once, loops or holds its last frame (its WRAP_MODE). At the end of a clip, or of a loop's
    /// cycle, a queued clip takes over; a clip that plays once reports its end through
    /// CLIP_ENDED_CALLBACK. With PlayAutomatically, a default clip plays whenever nothing does.
    /// </summary>
    public class LandanoAnimator : MonoBehaviour
    {
        #region Definitions

        public enum eAnimationParameters
        {
            WRAP_MODE,
            QUEUE,
            CLIP_ENDED_CALLBACK,
        }

        #endregion

        #region Fields

        [Tooltip("The object that holds the animated sprites.")]
        [SerializeField]
        private GameObject m_Root;

        [SerializeField]
        private List<AnimationClip> m_Animations = new List<AnimationClip>();

        [SerializeField]
        private AnimationClip[] m_DefaultAnimations = new AnimationClip[0];

        [SerializeField]
        private bool m_PlayAutomatically = true;

        private AnimationClip m_CurrentClip;
        private Hashtable m_CurrentParameters;
        private float m_Time;
        private readonly Queue<KeyValuePair<string, Hashtable>> m_QueuedClips = new Queue<KeyValuePair<string, Hashtable>>();

        #endregion

        #region Properties

        public float Speed { get; set; } = 1f;

        public bool PlayAutomatically
        {
            get { return m_PlayAutomatically; }
            set { m_PlayAutomatically = value; }
        }

        public AnimationClip[] DefaultAnimations
        {
            get { return m_DefaultAnimations; }
            set { m_DefaultAnimations = value; }
        }

        public List<AnimationClip> AllAnimations
        {
            get { return m_Animations; }
        }

        #endregion

        #region Unity methods

        private void Update()
        {
            if (m_CurrentClip == null)
            {
                if (m_PlayAutomatically)
                {
                    PlayDefaultAnimation();
                }
                return;
            }

            m_Time += Time.deltaTime * Speed;
            WrapMode wrapMode = m_CurrentParameters.ContainsKey(eAnimationParameters.WRAP_MODE) ? (WrapMode)m_CurrentParameters[eAnimationParameters.WRAP_MODE] : WrapMode.Once;
            if (m_Time < m_CurrentClip.length || (wrapMode == WrapMode.ClampForever && m_QueuedClips.Count == 0))
            {
                return;
            }

            string endedClip = m_CurrentClip.name;
            Action<string> onClipEnded = m_CurrentParameters[eAnimationParameters.CLIP_ENDED_CALLBACK] as Action<string>;
            if (m_QueuedClips.Count > 0)
            {
                KeyValuePair<string, Hashtable> next = m_QueuedClips.Dequeue();
                StartClip(next.Key, next.Value);
            }
            else if (wrapMode == WrapMode.Loop)
            {
                m_Time -= m_CurrentClip.length;
                return;
            }
            else
            {
                m_CurrentClip = null;
            }

            if (onClipEnded != null)
            {
                onClipEnded(endedClip);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Plays the named clip at once or, with QUEUE set, after the clip that is playing.
        /// </summary>
        public void Play(string clipName, Hashtable parameters)
        {
            bool isQueued = parameters != null && parameters.ContainsKey(eAnimationParameters.QUEUE) && (bool)parameters[eAnimationParameters.QUEUE];
            if (isQueued && m_CurrentClip != null)
            {
                m_QueuedClips.Enqueue(new KeyValuePair<string, Hashtable>(clipName, parameters));
            }
            else
            {
                m_QueuedClips.Clear();
                StartClip(clipName, parameters);
            }
        }

        public void Play(string clipName)
        {
            Play(clipName, null);
        }

        /// <summary>
        /// True while the named clip plays.
        /// </summary>
        public bool IsPlaying(string clipName)
        {
            return m_CurrentClip != null && m_CurrentClip.name == clipName;
        }

        /// <summary>
        /// Plays one of the default clips, picked at random.
        /// </summary>
        public void PlayDefaultAnimation()
        {
            if (m_DefaultAnimations.Length > 0)
            {
                Play(m_DefaultAnimations[UnityEngine.Random.Range(0, m_DefaultAnimations.Length)].name, null);
            }
        }

        public void Stop()
        {
            m_QueuedClips.Clear();
            m_CurrentClip = null;
        }

        public AnimationClip GetAnimationClip(string clipName, bool logIfMissing)
        {
            AnimationClip clip = m_Animations.Find(x => x.name == clipName);
            if (clip == null && logIfMissing)
            {
                Debug.LogError("[LandanoAnimator] No clip named " + clipName + " on " + name);
            }
            return clip;
        }

        /// <summary>
        /// Shows or hides the animated sprites.
        /// </summary>
        public void ToggleRoot(bool isActive)
        {
            m_Root.SetActive(isActive);
        }

        #endregion

        #region Private methods

        private void StartClip(string clipName, Hashtable parameters)
        {
            m_CurrentClip = GetAnimationClip(clipName, true);
            m_CurrentParameters = parameters ?? new Hashtable();
            m_Time = 0f;
        }

        #endregion
    }
}
