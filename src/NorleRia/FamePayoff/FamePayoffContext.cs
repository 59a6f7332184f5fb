/*
 * Runs the fame payoff sequence as a context whose states are FamePayoffState objects. Initialize
 * first dims and disables the listed buttons. It then passes the states either the raw parameters
 * or, for the initial context, parameters rebuilt from the completed request: likes, hashtag
 * bonuses laid out on anchors, and the previous rank. For the initial context, StartContext enters
 * the start state and takes over touch handling and the back button, and OnContextDone restores
 * both before re-enabling the buttons and calling the done callback. SkipContext skips every state
 * and finishes at once, except during the BASICS FTUX.
 */
using TelraTia.Extensions;
using NorleRia.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.FamePayoff
{
    public class FamePayoffContext : Context
    {
        /// <summary>
        /// Alpha given to the faded sprites and mesh materials while the buttons are disabled.
        /// </summary>
        private const float DISABLED_ALPHA = 0.4f;
        /// <summary>
        /// When the next hashtag is placed, this gap is added to the previous hashtag's x position
        /// plus its rendered width.
        /// </summary>
        private const float HASHTAG_SPACING = 15f;
        [TypeSafeEnum(typeof(eFamePayoffStateId))]
        [SerializeField]
        private string m_StartState;
        /// <summary>
        /// Callback stored by StartContext and invoked at the end of OnContextDone.
        /// </summary>
        private Action m_OnContextDone;
        [Header("Fame payoff")]
        [SerializeField]
        private List<Transform> m_HashtagAnchors = new List<Transform>();
        [SerializeField]
        private List<Transform> m_HashtagAnchorsWide = new List<Transform>();
        [Header("Buttons to disable")]
        [SerializeField]
        private List<UIButton> m_DisabledButtons = new List<UIButton>();
        [SerializeField]
        private List<AtlasSprite> m_FadedAlriLixs = new List<AtlasSprite>();
        [SerializeField]
        private List<MeshRenderer> m_FadedMeshRenderers = new List<MeshRenderer>();
        [SerializeField]
        private GameObject m_WidePanel;

        private NorleRia.Dressup.Requests.CompletedRequest m_CompletedRequest;
        /// <summary>
        /// Picks the wide or the normal hashtag anchor list; it reads m_WidePanel, so that field
        /// must be assigned.
        /// </summary>
        public bool IsWidePanel { get { return m_WidePanel.activeSelf; } }
        public NorleRia.Dressup.Requests.CompletedRequest CompletedRequest { get { return m_CompletedRequest; } }
        /// <summary>
        /// Returns NONE when no completed request has been parsed, which is the case unless
        /// Initialize ran as the initial context with REQUEST_DATA.
        /// </summary>
        public NorleRia.Dressup.Requests.RequestData.eFTUXState FTUXState { get { return m_CompletedRequest != null ? m_CompletedRequest.AssociatedFTUX : NorleRia.Dressup.Requests.RequestData.eFTUXState.NONE; } }

        /// <summary>
        /// The back-button handler that was in place before StartContext replaced it with
        /// SkipContext.
        /// </summary>
        FlowManager.BackButtonPressed m_PreviousAndroidBackButtonAction;

        private bool m_IsInitialContext = false;

        // Touch Management.
        TouchBlocker m_TouchBlocker;
        /// <summary>
        /// Touch-handling flag saved before the initial context forces it on.
        /// </summary>
        bool m_PreviousIsHandlingTouches;

        public void Initialize(Dictionary<string, object> parameters, bool startContext=false, bool isInitialContext = false)
        {
            // The buttons start disabled; OnContextDone turns them back on unless the BASICS FTUX
            // is running.
            EnableButtons(false);
            m_IsInitialContext = isInitialContext;
            if (parameters != null)
            {
                if (isInitialContext)
                {
                    //only initialized this way from the ftux.
                    InitializeStates(ParseFamePayoffParameters(parameters));
                    //Ensures this is only played once.
                    Singleton<NorleRia.FameSystem.FameManager>.Instance.FamePayoffParameters = null;
                }
                else
                {
                    //Initialized in kittygram for handling world character hashtags.
                    InitializeStates(parameters);
                }
            }
            // When startContext is false, the caller must call StartContext itself, optionally
            // with a done callback.
            if (startContext)
            {
                StartContext();
            }
        }

        public void StartContext(Action onDone = null)
        {
            m_OnContextDone = onDone;
            SetCurrentState(m_StartState);

            // The takeover runs only for the initial context and only while no touch blocker is
            // cached. When a blocker is found, its handler is registered as allowable, and
            // OnContextDone clears that set again.
            if (m_IsInitialContext && m_TouchBlocker == null)
            {
                m_TouchBlocker = FindObjectOfType<TouchBlocker>();
                if (m_TouchBlocker != null)
                {
                    m_PreviousIsHandlingTouches = TouchManager.Instance.IsHandlingTouches;
                    TouchManager.Instance.IsHandlingTouches = true;
                    TouchManager.Instance.AddToAllowableTouches(m_TouchBlocker.blockingComponent.getTouchHandler());
                }
                m_PreviousAndroidBackButtonAction = FlowManager.Instance.OnBackButtonPressed;
                // From here on, the back button skips the whole payoff.
                FlowManager.Instance.OnBackButtonPressed = SkipContext;
            }
        }

        public void OnContextDone()
        {
            // During the BASICS FTUX, the buttons stay disabled even after the payoff ends.
            if (FTUXState != NorleRia.Dressup.Requests.RequestData.eFTUXState.BASICS)
            {
                EnableButtons(true);
            }
            // Touch state is restored only if a blocker was found in StartContext.
            if (m_IsInitialContext && m_TouchBlocker != null)
            {
                // Restore touch management.
                TouchManager.Instance.ClearAllowableTouches();
                // Touch handling returns to the value saved in StartContext.
                TouchManager.Instance.IsHandlingTouches = m_PreviousIsHandlingTouches;
            }
            if (m_IsInitialContext)
            {
                // The back-button handler saved in StartContext is put back, with or without a
                // touch blocker.
                FlowManager.Instance.OnBackButtonPressed = m_PreviousAndroidBackButtonAction;
            }
            if (m_OnContextDone != null)
            {
                m_OnContextDone();
            }
        }

        public void SkipContext()
        {
            // During the BASICS FTUX, skipping does nothing, so the back button has no effect.
            if (FTUXState != NorleRia.Dressup.Requests.RequestData.eFTUXState.BASICS)
            {
                foreach (var state in m_States)
                {
                    (state as FamePayoffState).SkipState();
                }
                OnContextDone();
            }
        }

        private void InitializeStates(Dictionary<string, object> parameters)
        {
            // States that are not FamePayoffState are not initialized.
            FamePayoffState payoffState = null;
            foreach (var state in m_States)
            {
                payoffState = state as FamePayoffState;
                if (payoffState != null)
                {
                    payoffState.Initialize(parameters);
                }
            }
        }

        private Dictionary<string, object> ParseFamePayoffParameters(Dictionary<string, object> parameters)
        {
            Dictionary<string, object> payoffParams = new Dictionary<string, object>();
            // Starts at the request's rewarded likes, or 0 without a request, and grows by each
            // hashtag bonus.
            int payoffLike = 0;

            //Obtain request information.
            if (parameters.ContainsKey("REQUEST_DATA"))
            {
                m_CompletedRequest = parameters["REQUEST_DATA"] as NorleRia.Dressup.Requests.CompletedRequest;
                payoffLike = m_CompletedRequest.RewardedLikes;
            }

            if (parameters.ContainsKey("TEXT_MESH_PARAMETER"))
            {
                payoffParams.Add("TEXT_MESH_PARAMETER", parameters["TEXT_MESH_PARAMETER"]);
            }

            if (parameters.ContainsKey("AT_SYMBOL_CALLBACK_PARAMETER"))
            {
                payoffParams.Add("AT_SYMBOL_CALLBACK_PARAMETER", parameters["AT_SYMBOL_CALLBACK_PARAMETER"]);
            }

            //Set start and ending values for fame bar.
            payoffParams.Add("PARTICLE_START_VALUE_PARAMETER", 0);
            // The particles run from 0 to the base likes only; the hashtag bonuses are added
            // afterwards, into AMOUNT_TO_GIVE.
            payoffParams.Add("PARTICLE_END_VALUE_PARAMETER", payoffLike);
            payoffParams.Add("START_VALUE_PARAMETER", payoffLike);

            //Set hashtags payoffs.
            List<TypeTextState.sHashtagPayoffValues> hashtagValues = new List<TypeTextState.sHashtagPayoffValues>();

            if (parameters.ContainsKey("DRESS_UP_BONUS_COUNT"))
            {
                Transform previousHashtagAnchor = null;
                List<int> hashtagBonuses = parameters["DRESS_UP_BONUS_COUNT"] as List<int>;
                int currentHashtagAnchorIndex = 0;
                // Each bonus takes the next anchor in order, so the bonus list cannot be longer
                // than the anchor list in use.
                for (int i = 0; i < hashtagBonuses.Count; i++)
                {
                    //Create and update Hashtag payoff.
                    TypeTextState.sHashtagPayoffValues sHashtagValues = new TypeTextState.sHashtagPayoffValues();
                    UpdateHashtag(hashtagBonuses[i], ref sHashtagValues, IsWidePanel ? m_HashtagAnchorsWide[currentHashtagAnchorIndex] : m_HashtagAnchors[currentHashtagAnchorIndex],  previousHashtagAnchor);
                    payoffLike += hashtagBonuses[i];
                    hashtagValues.Add(sHashtagValues);

                    //Setup previous anchor for last character.
                    previousHashtagAnchor = sHashtagValues.m_HashtagAnchor;
                    ++currentHashtagAnchorIndex;
                }
            }

            //Add payoff information.
            payoffParams.Add("REQUEST_DATA", m_CompletedRequest);
            payoffParams.Add("HASHTAG_LIST_PARAMETER", hashtagValues);
            // Example: a request with 120 rewarded likes and bonuses of 10 and 5 gives particles 0
            // to 120, START_VALUE 120 and AMOUNT_TO_GIVE 135.
            payoffParams.Add("AMOUNT_TO_GIVE_PARAMETER", payoffLike);

            //Only set previous level if the player was not previously in the game.
            if (FameSystem.FameManager.Instance.HasPayoff)
            {
                // Rank 3 gives a previous level of 2; the entry is left out when the fame manager
                // reports no payoff.
                payoffParams.Add("PREVIOUS_LEVEL_PARAMETER", FameSystem.FameManager.Instance.CurrentRank.RankNumber - 1);
            }

            return payoffParams;
        }

        private void UpdateHashtag(int hashtagBonus, ref TypeTextState.sHashtagPayoffValues hashtagValues, Transform hashtagTransform, Transform previousHashtag)
        {
            // An anchor is activated only when a bonus uses it.
            hashtagTransform.gameObject.SetActive(true);
            hashtagValues.m_HashtagAnchor = hashtagTransform;
            hashtagValues.m_FameAmount = hashtagBonus;
            HashtagIcon hashtagDisplay = hashtagTransform.GetComponentInChildren<HashtagIcon>();
            hashtagValues.m_HashtagIcon = hashtagDisplay;

            //Move valid Hashtags to proper space.
            if (previousHashtag != null)
            {
                Vector3 hashtagPosition = hashtagValues.m_HashtagAnchor.position;
                hashtagPosition.x = previousHashtag.position.x + previousHashtag.gameObject.GetRendererBounds().size.x + HASHTAG_SPACING;
                hashtagValues.m_HashtagAnchor.position = hashtagPosition;
            }
        }

        private void EnableButtons(bool isEnabled)
        {
            foreach (var button in m_DisabledButtons)
            {
                button.SetEnabled(isEnabled);
            }

            foreach (var atlasSprite in m_FadedAlriLixs)
            {
                atlasSprite.Alpha = isEnabled ? 1 : DISABLED_ALPHA;
            }

            foreach (var meshRenderer in m_FadedMeshRenderers)
            {
                // Reading renderer.material gives each renderer its own material instance, so only
                // these renderers fade.
                Color meshColor = meshRenderer.material.color;
                meshColor.a = isEnabled ? 1 : DISABLED_ALPHA;
                meshRenderer.material.color = meshColor;
            }
        }
    }
}
