/*
 * Plays one hashtag's bounce-in. The hashtag bounces first; if it carries fame, a screenshot of it
 * is shown on a quad while a heart effect plays, and a timeline finishes the state. Initialize
 * stores the anchor, icon, fame amount and mid-point callback from the parameters and subscribes
 * to two callback components, and InitializeBounce reparents the hashtag under the bounce anchor.
 * When the initial bounce ends, the mid-point callback runs first; then either the effect path
 * starts or, with zero fame, the state completes at once. OnEnd and SkipState return the hashtag
 * anchor to its original parent and release the screenshot texture.
 */
using NorleRia.Dressup.Progression.VFX;
using NorleRia.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace NorleRia.FamePayoff
{
    public class PayoffHashtagBounceInState : FamePayoffState
    {
        /// <summary>
        /// Prefixes the fame gain with a plus sign, so 25 becomes "+25".
        /// </summary>
        private const string ADD_FORMAT = "+{0}";

        /// <summary>
        /// Parameter keys read by Initialize; PayoffHashtagState fills them for each hashtag
        /// context.
        /// </summary>
        public const string HASHTAG_FAME_AMOUNT_PARAMETER = "HASHTAG_FAME_AMOUNT_PARAMETER";
        public const string HASHTAG_ANCHOR_PARAMETER = "HASHTAG_ANCHOR_PARAMETER";
        public const string HASHTAG_ICON_PARAMETER = "HASHTAG_PARAMETER";

        [Header("Initial Bounce")]
        [SerializeField]
        private Transform m_BounceShakeAnchor;
        [SerializeField]
        private BouncyScale m_InitialBounce;
        /// <summary>
        /// Fame carried by this hashtag; zero or less skips the screenshot and effects in
        /// OnInitialBounceDone.
        /// </summary>
        private int m_FameAmount;
        [Header("Screenshot")]
        [SerializeField]
        private MeshRenderer m_ScreenshotQuad;
        [SerializeField]
        private Camera m_ScreenshotCamera;      
        /// <summary>
        /// Filled by TakeScreenshot and released in OnEnd and SkipState.
        /// </summary>
        private RenderTexture m_ScreenshotRenderTexture;
        [Header("Shake")]
        [SerializeField]
        private VFXController m_ShakeBounceHeartEffect;
        [SerializeField]
        private CallBackComponent m_ShakeCallbackComponent;
        [SerializeField]
        private CallBackComponent m_TimelineCallbackComponent;
        [SerializeField]
        private ShakeTransform m_ShakeEffect;

        private Transform m_HashtagAnchor;
        /// <summary>
        /// Holds the hashtag anchor's parent as found in Initialize, so OnEnd and SkipState can put
        /// the anchor back after InitializeBounce moves it.
        /// </summary>
        private Transform m_OriginalHashtagAnchor;

        [SerializeField]
        private Transform m_SecondaryHashtagBounceAnchor;

        [Header("Timeline Effects")]
        [SerializeField]
        private TimelineAnimationStarter m_Timeline;

        [SerializeField]
        private BoundedText m_FameCountText;

        /// <summary>
        /// Supplied by the parent state and run when the initial bounce ends, which lets the next
        /// hashtag start while this one is still animating.
        /// </summary>
        private System.Action m_OnMidPointDone;

        private HashtagIcon m_HashtagIcon;
        /// <summary>
        /// World z of the icon at Initialize; InitializeBounce puts the icon back at this depth.
        /// </summary>
        private float m_InitialZPos;

        [Header("Audio")]
        [SerializeField]
        private AudioClip m_HashtagBounceInSFX;
        [SerializeField]
        private AudioClip m_HashtagToHeartSFX;

        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
        
            // The fame amount, mid-point callback and icon are only read when an anchor is given,
            // so an icon is never stored without an anchor.
            if(parameters.ContainsKey(HASHTAG_ANCHOR_PARAMETER))
            {
                m_HashtagAnchor = (Transform)parameters[HASHTAG_ANCHOR_PARAMETER];
                m_OriginalHashtagAnchor = m_HashtagAnchor.parent;

                if(parameters.ContainsKey(HASHTAG_FAME_AMOUNT_PARAMETER))
                {
                    m_FameAmount = (int)parameters[HASHTAG_FAME_AMOUNT_PARAMETER];
                    m_FameCountText.UpdateText(string.Format(ADD_FORMAT, m_FameAmount.ToString()));
                }

                if(parameters.ContainsKey(PayoffHashtagState.MID_POINT_CALLBACK_PARAMETER))
                {
                    m_OnMidPointDone = parameters[PayoffHashtagState.MID_POINT_CALLBACK_PARAMETER] as System.Action;
                }

                if(parameters.ContainsKey(HASHTAG_ICON_PARAMETER))
                {
                    m_HashtagIcon = parameters[HASHTAG_ICON_PARAMETER] as HashtagIcon;
                    m_InitialZPos = m_HashtagIcon.transform.position.z;
                }
            }

            if (m_HashtagIcon != null)
            {
                m_HashtagIcon.Realign();
            }

            // Each handler removes itself when it fires, so the shake and the timeline run once
            // per subscription.
            m_ShakeCallbackComponent.CallBack += PlayShakeEffect;
            m_TimelineCallbackComponent.CallBack += PlayTimeline;
        }

        public override void OnBegin()
        {
            base.OnBegin();

            // OnInitialBounceDone drives the rest of the state once this bounce completes.
            m_InitialBounce.StartBounce(OnInitialBounceDone);
            AudioManager.Instance.PlaySFX(m_HashtagBounceInSFX);
        }


        public override void OnEnd()
        {
            base.OnEnd();

            // Initialized without an anchor, there is none to put back.
            if (m_HashtagAnchor != null)
            {
                m_HashtagAnchor.parent = m_OriginalHashtagAnchor;
            }

            CameraUtilities.ReleaseRenderTexture(ref m_ScreenshotRenderTexture);
        }

        public override string GetNextStateId()
        {
            return eFamePayoffStateId.PAYOFF_HASHTAG_MOVE;
        }

        /// <summary>
        /// Stops the bounce and heart effect, hides the timeline and screenshot quad, frees the
        /// texture and restores the anchor's parent, here also checking the stored parent for null.
        /// </summary>
        public override void SkipState()
        {
            m_InitialBounce.StopBounce(true);
            m_ShakeBounceHeartEffect.SkipVFX();

            m_Timeline.gameObject.SetActive(false);
            m_ScreenshotQuad.gameObject.SetActive(false);
            CameraUtilities.ReleaseRenderTexture(ref m_ScreenshotRenderTexture);

            if(m_HashtagAnchor != null && m_OriginalHashtagAnchor != null)
            {
                m_HashtagAnchor.parent = m_OriginalHashtagAnchor;
            }
        }

        /// <summary>
        /// Public setup step for the bounce; it only acts when an icon was passed to Initialize,
        /// which also guarantees an anchor.
        /// </summary>
        public void InitializeBounce()
        {
            if(m_HashtagIcon != null)
            {
                Vector3 iconPosition = m_HashtagIcon.transform.position;
                // Restores the depth recorded in Initialize before the icon's bounds are measured.
                iconPosition.z = m_InitialZPos;
                m_HashtagIcon.transform.position = iconPosition;
                // The shake anchor is centred on the icon's rendered bounds and the secondary
                // anchor is moved to the same point, so the reparented hashtag sits at its visual
                // centre.
                m_BounceShakeAnchor.position = m_HashtagIcon.gameObject.GetRendererBounds().center;
                m_HashtagAnchor.parent = m_SecondaryHashtagBounceAnchor;
                m_SecondaryHashtagBounceAnchor.position = m_BounceShakeAnchor.position;
                m_HashtagAnchor.localPosition = Vector3.zero;
                Vector3 newPosition = Vector3.zero;
                // Shifts the icon left by half its width in local space, so a Size.x of 4 gives a
                // local x of -2.
                newPosition.x -= m_HashtagIcon.Size.x / 2.0f;
                m_HashtagIcon.transform.localPosition = newPosition;

                m_InitialBounce.Initialize(true);
                m_ShakeBounceHeartEffect.Initialize();
            }
        }

        private void OnInitialBounceDone()
        {
            // Runs before the effects so the parent can start the next hashtag at this mid-point.
            if (m_OnMidPointDone != null)
                m_OnMidPointDone();

            // With fame, completion waits for the timeline's done callback; otherwise the state
            // ends here.
            if (m_FameAmount > 0)
            {
                TakeScreenshot();
                m_ShakeBounceHeartEffect.PlayEffect();
            }
            else
                OnEffectDone();
        }

        private void TakeScreenshot()
        {
            Bounds hashtagBounds = m_HashtagAnchor.gameObject.GetRendererBounds();
            CameraUtilityParams screenshotParams = new CameraUtilityParams(m_ScreenshotCamera, "Hashtag blur");
            screenshotParams.RootObject = m_HashtagAnchor;
            // ARGB4444 stores 16 bits per pixel.
            screenshotParams.RenderTexFormat = RenderTextureFormat.ARGB4444;
            // Doubles every axis of the captured area, so bounds of 2 by 3 become 4 by 6; the quad
            // is later scaled to the same size.
            hashtagBounds.size *= 2.0f;
            screenshotParams.ForcedBounds = hashtagBounds;

            CameraUtilities.TakeScreenshot(ref m_ScreenshotRenderTexture, screenshotParams);

            m_ScreenshotQuad.material.SetTexture("_MainTex", m_ScreenshotRenderTexture);
            m_ScreenshotQuad.transform.localScale = hashtagBounds.size;
            m_ScreenshotQuad.transform.position = m_ScreenshotCamera.transform.position;
        }

        private void OnEffectDone()
        {
            m_IsDone = true;
        }

        private void PlayShakeEffect()
        {
            m_ShakeCallbackComponent.CallBack -= PlayShakeEffect;
            m_ShakeEffect.Shake();
        }

        private void PlayTimeline()
        {
            m_TimelineCallbackComponent.CallBack -= PlayTimeline;

            // Centres the timeline on the hashtag's rendered bounds but keeps its own z offset
            // from the anchor, so an anchor z of 5 and a local z of -1 give a z of 4.
            Vector3 timelineStartPos = m_HashtagAnchor.gameObject.GetRendererBounds().center;
            timelineStartPos.z = m_HashtagAnchor.position.z + m_Timeline.transform.localPosition.z;

            m_Timeline.transform.position = timelineStartPos;
            // Setting the parent after positioning keeps the world position, and from then on the
            // timeline follows the anchor.
            m_Timeline.transform.parent = m_HashtagAnchor;
            m_Timeline.gameObject.SetActive(true);
            m_Timeline.PrewarmEvents(true);
            // OnEffectDone, and with it the end of the state, is reached when the timeline
            // finishes.
            m_Timeline.Play(OnEffectDone);

            AudioManager.Instance.PlaySFX(m_HashtagToHeartSFX);
        }
    }
}
