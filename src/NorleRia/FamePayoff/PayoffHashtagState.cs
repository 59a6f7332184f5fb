/*
 * Runs one child context per hashtag that earned fame and chains their fame tallies, so each
 * continues from where the previous one ended. Initialize reads the hashtag list and the starting
 * fame, then fills and initializes a context for each positive entry with its anchor, icon,
 * amount, start and end values and two callbacks. OnBegin starts the first context; each mid-point
 * callback starts the next, so the animations overlap. The state finishes when every context has
 * reported done, and skipping is passed on to all contexts.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.FamePayoff
{
    public class PayoffHashtagState : FamePayoffState
    {
        public const string HASHTAG_LIST_PARAMETER = "HASHTAG_LIST_PARAMETER";
        public const string START_VALUE_PARAMETER = "START_VALUE_PARAMETER";

        public const string MID_POINT_CALLBACK_PARAMETER = "MID_POINT_CALLBACK_PARAMETER";

        public struct sHashtagPayoffValues 
        {
            public Transform m_HashtagAnchor;
            public int m_FameAmount;
        }

        /// <summary>
        /// Must hold at least as many contexts as there are hashtags with positive fame, since
        /// contexts are filled by index.
        /// </summary>
        [SerializeField]
        private List<FamePayoffContext> m_HashtagContexts;

        /// <summary>
        /// Index of the context being started; it advances at each mid-point.
        /// </summary>
        private int m_Index;
        /// <summary>
        /// Contexts still to report done; it counts up in Initialize and down in
        /// OnHashtagContextDone.
        /// </summary>
        private int m_HashtagCallbackCount;
        /// <summary>
        /// Running fame total; each hashtag's end value becomes the next one's start.
        /// </summary>
        private int m_CurrentStartValue;
        // FamePayoffContext fills the hashtag list with TypeTextState's values, so this reads that
        // type: with its own struct the cast below gave null and no hashtag was found.
        private List<TypeTextState.sHashtagPayoffValues> m_HashtagList = new List<TypeTextState.sHashtagPayoffValues>();


        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);

            if (parameters.ContainsKey(HASHTAG_LIST_PARAMETER))
                m_HashtagList = parameters[HASHTAG_LIST_PARAMETER] as List<TypeTextState.sHashtagPayoffValues>;

            if (parameters.ContainsKey(START_VALUE_PARAMETER))
                m_CurrentStartValue = (int)parameters[START_VALUE_PARAMETER];

            // Foreach hashtag, setup the contexts to play
            if (m_HashtagList != null && m_HashtagList.Count > 0)
            {
                int index = 0;
                for(int i = 0; i < m_HashtagList.Count; i++)
                {
                    // Zero-fame hashtags get no context and are not counted. With amounts 5, 0 and
                    // 3 and a start of 10, the two contexts tally 10 to 15 and then 15 to 18.
                    if(m_HashtagList[i].m_FameAmount > 0)
                    {
                        Dictionary<string, object> hashtagParameters = new Dictionary<string, object>();
                        hashtagParameters.Add(PayoffHashtagBounceInState.HASHTAG_ANCHOR_PARAMETER, m_HashtagList[i].m_HashtagAnchor);
                        hashtagParameters.Add(PayoffHashtagBounceInState.HASHTAG_ICON_PARAMETER, m_HashtagList[i].m_HashtagIcon);
                        hashtagParameters.Add(PayoffHashtagBounceInState.HASHTAG_FAME_AMOUNT_PARAMETER, m_HashtagList[i].m_FameAmount);
                        hashtagParameters.Add(PayoffHashtagMoveToNumberState.START_VALUE_PARAMETER, m_CurrentStartValue);
                        hashtagParameters.Add(PayoffHashtagMoveToNumberState.END_VALUE_PARAMETER, m_CurrentStartValue + m_HashtagList[i].m_FameAmount);
                        hashtagParameters.Add(PayoffHashtagMoveToNumberState.ON_DONE_PARAMETER, (System.Action)OnHashtagContextDone);
                        hashtagParameters.Add(MID_POINT_CALLBACK_PARAMETER, (System.Action)OnMidPointComplete);

                        // Contexts are activated and initialized here without starting;
                        // StartHashtagContext starts them one at a time.
                        m_HashtagContexts[index].gameObject.SetActive(true);
                        m_HashtagContexts[index].Initialize(hashtagParameters, false);

                        m_CurrentStartValue += m_HashtagList[i].m_FameAmount;
                        m_HashtagCallbackCount += 1;
                        index++;
                    }
                }
            }
        }

        public override void OnBegin()
        {
            base.OnBegin();

            StartHashtagContext();
        }

        public override string GetNextStateId()
        {
            return eFamePayoffStateId.PAYOFF_FAME_PARTICLE;
        }

        public override void SkipState()
        {
            foreach (FamePayoffContext hashtagContext in m_HashtagContexts)
            {
                hashtagContext.SkipContext();
            }
        }

        private void StartHashtagContext()
        {
            // With no positive hashtags, the state completes at once.
            if (m_HashtagList != null && m_HashtagCallbackCount > 0)
            {
                m_HashtagContexts[m_Index].StartContext();
            }
            else
                m_IsDone = true;
        }

        private void OnMidPointComplete()
        {
            // The next hashtag starts at the previous one's mid-point, so their animations
            // overlap. Only the hashtags that carry fame have a context.
            m_Index += 1;

            // The chain stops once every positive hashtag's context has started; in the example
            // above, an index of 2 ends it.
            if( m_Index < m_HashtagList.FindAll(x => x.m_FameAmount > 0).Count)
                StartHashtagContext();
        }

        private void OnHashtagContextDone()
        {
            m_HashtagCallbackCount -= 1;
            // Completion waits for the last context's done callback, not its mid-point.
            if (m_HashtagCallbackCount <= 0)
                m_IsDone = true;
        }
    }
}
