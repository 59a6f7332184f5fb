/*
 * Drives one client request bubble in the client popup. It places the client's puppet, lays out
 * the requirement icons, fits the text bubble to the narrative and positions hashtag icons over
 * that text through HashtagTextPositionUtilities. The narrative is then revealed with a typewriter
 * effect. Initialize must run first, because it creates m_Request, m_TelemetryTracker and
 * m_TypewriterEffect, which later methods use without null checks. Changes to IsCurrentlyDisplayed
 * go through OnDisplayStateChanged and ShowTypewriterText, which start typing when the bubble is
 * shown and reset it when hidden. PopInRequirements and SkipRequirementIcons are the typewriter's
 * two callbacks, and both end in PlayGoIntro.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landano;
using NorleRia.Dressup;
using NorleRia.Dressup.Progression;
using NorleRia.Dressup.Progression.VFX;
using NorleRia.Dressup.Requests;
using NorleRia.Purchasing;
using NorleRia.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NorleRia.ClientPopup
{
	public class RequestBubbleVisuals : MonoBehaviour
	{
		// PRIVATE CONSTANTS ////////////////////////////////////////////////////////////

		private const float PUPPET_SCALE_FACTOR = 1.5f;
		private const float HASHTAG_PADDING = 10f;
		/// <summary>
		/// Horizontal gap in world units between neighbouring requirement icons: with the first
		/// icon at x = 0, the second goes to 80 and the third to 160.
		/// </summary>
		private const float REQUEST_ICON_SPACING = 80f;
		/// <summary>
		/// Added to the hard requirements anchor's height to give the strip that InitializeText
		/// reserves at the top of the bubble.
		/// </summary>
		private const float REQUEST_HEIGHT_PADDING = 20f;
		/// <summary>
		/// Added to the narrative's size before it is clamped to the centre renderer's size.
		/// </summary>
		private const float BUBBLE_TEXT_PADDING = 10f;
		/// <summary>
		/// Passed to SetHashtagPositions as hashtagYScalePadding, where it is added to the first
		/// icon's height before the line height is divided by it.
		/// </summary>
		private const float HASHTAG_Y_SPACE_SCALE_PADDING = 6f;

		private const string REQUEST_POP_IN_SFX_FILENAME = "HKF_CR_Categories";

		/// <summary>
		/// Picked by the special character's index modulo 3, so successive hashtags cycle through
		/// these sounds.
		/// </summary>
		private readonly string[] HASHTAGS_POP_IN_SFX_FILENAME = { "HKF_PO_Hashtag_1", "HKF_PO_Hashtag_2", "HKF_PO_Hashtag_3" };

		// PUBLIC CONSTANTS ////////////////////////////////////////////////////////////
		public const float TARGET_HEIGHT = 250f;

		// VISUAL TREE /////////////////////////////////////////////////////////////////

		// Outer bounds used to limit touch range for scrolling/sliding
		[SerializeField]
		private BoxCollider m_ScrollItemCollider;
		[SerializeField]
		private UIButton m_PlayButton;
		[SerializeField]
		private Transform m_PuppetAnchor;
		/// <summary>
		/// Fetched from CharacterManager in Initialize; Update keeps it on m_PuppetAnchor every
		/// frame.
		/// </summary>
		private Character m_ClientPuppet;
		[SerializeField]
		private List<HashtagIcon> m_Hashtags = new List<HashtagIcon>();

		[Header("Text Bubble")]
		[SerializeField]
		private BoundedText m_ClientName;
		[SerializeField]
		private BoundedText m_NarrativeDescription;
		private ClientRequest m_Request;
		[SerializeField]
		private List<HardRequirementIconVisuals> m_RequestIcons = new List<HardRequirementIconVisuals>();

		// Center objects that need resizing
		[Header("Text Bubble Resizing")]
		[SerializeField]
		private Renderer m_CenterRenderer;
		[SerializeField]
		private Transform m_CenterAnchor;
		[SerializeField]
		private BoxCollider m_TextDescriptionCollider;
		[SerializeField]
		private List<AlignToRenderer> m_AligntoRenderers = new List<AlignToRenderer>();
		[SerializeField]
		private List<AlignToScale> m_AligntoScales = new List<AlignToScale>();
		[SerializeField]
		private GameObject m_HardRequirementsAnchor;

		// Fade utilities used
		[Header("Asset Fading")]
		[SerializeField]
		private AssetFadeUtility m_NarrativeFade;
		[SerializeField]
		private AssetFadeUtility m_RequestFade;
		/// <summary>
		/// Cleared only when Play fires; read by others through ShouldHideOnClose.
		/// </summary>
		private bool m_ShouldHideOnClose = true;
		/// <summary>
		/// Set to false only by the store-return path in Initialize; the next PlayIntro uses it up
		/// and sets it back to true.
		/// </summary>
		private bool m_ShouldPlayFullIntro = true;

		[Header("Animations")]
		[SerializeField]
		private RequestBubbleVisualsAnimations m_Animations;
		private bool m_IsCurrentlyDisplayed = true;

		[Header("Typewriter effect")]
		[SerializeField]
		private float m_Frequency;
		[SerializeField]
		private List<BouncyScale> m_RequirementBouncyScales = new List<BouncyScale>();
		[SerializeField]
		private List<VFXController> m_HashtagBounceAnchors = new List<VFXController>();
		private TextTypewriterEffect m_TypewriterEffect;

		/// <summary>
		/// Keys are a hashtag's position among all regex matches in the text; values are the icon
		/// slot placed for it. Filled by SetHashtagPositions.
		/// </summary>
		private Dictionary<int, int> m_HashtagIndices = new Dictionary<int, int>();

		[SerializeField]
		private List<Pulse> m_RequirementPulses = new List<Pulse>();
		/// <summary>
		/// Starts at -1 and is incremented once per requirement in Initialize until the first
		/// locked one. When m_IsLocked is true, it is that requirement's index into
		/// m_RequirementPulses.
		/// </summary>
		private int m_LockedRequirementIndex = -1;

		[SerializeField]
		private UIButton m_FullScreenSkipButton;

		[Header("No requirements")]
		[SerializeField]
		private Shader m_DesaturateShader;
		private bool m_IsLocked = false;
		
		private ClientRequestTelemetry m_TelemetryTracker;

		public bool ShouldHideOnClose => m_ShouldHideOnClose;

		public string ClientId => m_Request == null
									  ? string.Empty
									  : m_Request.AnchorName;

		public RequestData.eFTUXState FTUXState => m_Request == null
									  ? RequestData.eFTUXState.NONE
									  : m_Request.RequestData.AssociatedFTUX;

		public AssetFadeUtility NarrativeFade => m_NarrativeFade;
		public AssetFadeUtility RequestFade => m_RequestFade;
		public UIButton PlayButton => m_PlayButton;

		/// <summary>
		/// Returns a new list, so callers may change it freely; slots hidden by UpdateRequestIcons
		/// (activeSelf false) are dropped.
		/// </summary>
		public List<HardRequirementIconVisuals> ActiveRequestIcons
		{
			get
			{
				List<HardRequirementIconVisuals> activeRequestIcons = new List<HardRequirementIconVisuals>(m_RequestIcons);
				activeRequestIcons.RemoveAll(x => !x.gameObject.activeSelf);
				return activeRequestIcons;
			}
		}
		
		public bool IsCurrentlyDisplayed
		{
			get { return m_IsCurrentlyDisplayed; }
			// Only a real change triggers OnDisplayStateChanged, so setting the same value again
			// does not restart or clear the typing.
			set
			{
				if (m_IsCurrentlyDisplayed != value)
				{
					m_IsCurrentlyDisplayed = value;
					OnDisplayStateChanged();
				}
			}
		}

        /// <summary>
        /// The puppet is not moved directly: moving m_PuppetAnchor is enough, since this copies its
        /// position every frame.
        /// </summary>
        private void Update()
		{ 
			if (m_ClientPuppet != null)
			{
				m_ClientPuppet.transform.position = m_PuppetAnchor.transform.position;
			}
		}

		private void LateUpdate()
		{
			if (m_TypewriterEffect != null)
			{
				m_TypewriterEffect.UpdateText();
			}
		}

		private void OnDestroy()
		{
			GameEvents.Unregister(ClientPopupEvent.OnBubbleExited, this);
			m_PlayButton.ButtonFiredResponse -= OnPlayButtonFired;
			if (m_TypewriterEffect != null)
			{
				m_TypewriterEffect.Pause(true);
			}
		}

		public void Initialize(ClientRequest request, bool isSelected)
		{
			m_Request = request;
			ResizeScrollItemCollider();

			m_ClientPuppet = CharacterManager.Instance.GetCharacter(ClientId);
			CharacterManager.Instance.ResetCharacterTransform(ClientId, true, false, false);

			m_ClientPuppet.transform.localScale = Vector3.one * PUPPET_SCALE_FACTOR;

			var layer = LayerMask.NameToLayer("UI");
			m_ClientPuppet.PartCache.ChangeCharacterLayer(layer);

			// World y of the top of the puppet's renderer bounds, measured after it has been
			// scaled.
			float offset = m_ClientPuppet.gameObject.GetRendererBounds().max.y;

			Vector3 puppetAnchorPos = m_PuppetAnchor.position;
			// Unselected example: pivot y 10 and bounds top 60 give an anchor y of 250 - 50 = 200,
			// so after Update the top sits at 250. A selected puppet keeps its current height.
			puppetAnchorPos.y = isSelected
									? m_ClientPuppet.transform.position.y
									: TARGET_HEIGHT - (offset - m_ClientPuppet.transform.position.y);
			m_PuppetAnchor.position = puppetAnchorPos;
			m_PlayButton.ButtonFiredResponse += OnPlayButtonFired;

			// InitializeText creates m_TypewriterEffect, which the store branch below needs for
			// Skip.
			UpdateRequestIcons(m_Request.RequestData.Requests.ToList());
			InitializeText(m_Request.RequestData.Hashtags.ToList());
			InitializeRequirementBounce();

			// Stops at the first requirement whose category is not NONE and is not unlocked in the
			// store. That desaturates and disables Play and leaves m_LockedRequirementIndex on
			// that requirement.
			foreach (string requirement in request.RequestData.Requests)
			{
				var category = TagManager.GetClothingCategory(requirement);
				m_LockedRequirementIndex++;

				if (category != eClothingCategory.NONE &&
					!StoreUtilities.IsUnlocked(category))
				{
					m_PlayButton.m_Sprite.MeshRenderer.material.shader = m_DesaturateShader;
					m_PlayButton.m_Sprite.MeshRenderer.material.SetFloat("_DesaturationRatio", 1f);
					m_PlayButton.SetEnabled(false);
					m_IsLocked = true;
					break;
				}
			}

			// Create the telemetry tracker after processing the client requests - locked requests are a special
			// case not contained within the client request itself.
			m_TelemetryTracker = new ClientRequestTelemetry(m_Request.RequestData, m_IsLocked);

			// Coming back from the store view skips the intro. Text is shown complete, the skip
			// button stays off and Play is enabled unless locked. Clearing m_ShouldPlayFullIntro
			// makes the next PlayIntro play the Go intro once.
			if (isSelected && string.Compare(SingletonComponent<FlowManager>.Instance.LastActiveViewKey, "CLIENT_POPUP_STORE") == 0)
			{
				m_Animations.Initialize(false, null, m_IsLocked);
				m_ShouldPlayFullIntro = false;
				// No callback was given to m_Animations here, so this is called directly to reset
				// telemetry, register for exit events and show the text.
				OnDisplayStateChanged();
				m_FullScreenSkipButton.SetEnabled(false);

				m_TypewriterEffect.Skip(true);
				m_PlayButton.SetEnabled(!m_IsLocked);
			}
			else
			{
				// m_Animations receives OnDisplayStateChanged as its callback instead of it being
				// called now.
				m_Animations.Initialize(isSelected, OnDisplayStateChanged, m_IsLocked);
			}
		}

		public void PlayIntro()
		{
			if (m_ShouldPlayFullIntro)
			{
				m_PlayButton.SetEnabled(false);
				m_Animations.PlayIntro();
			}
			else
			{
				m_Animations.PlayGoIntro();
				m_ShouldPlayFullIntro = true;
			}
		}

		/// <summary>
		/// m_RequirementPulses is indexed in requirement order, so this pulses the icon of the
		/// requirement that caused the lock.
		/// </summary>
		public void PlayStoreButtonHint()
		{
			if (m_IsLocked)
			{
				m_RequirementPulses[m_LockedRequirementIndex].Play();
			}
		}

		private void OnDisplayStateChanged()
		{
			// Unregistering first means repeated calls never register twice, and only a displayed
			// bubble listens for OnBubbleExited.
			GameEvents.Unregister(ClientPopupEvent.OnBubbleExited, this);
			if (m_IsCurrentlyDisplayed)
			{
				// reset telemetry of viewed bubble
				m_TelemetryTracker.Reset();
				GameEvents.Register(ClientPopupEvent.OnBubbleExited, this);
			}
			ShowTypewriterText();
		}

		private void OnPlayButtonFired()
		{
			GameEvents.Fire(ClientPopupEvent.OnBubbleExited, m_PlayButton, ClientPopupEvent.eExitType.Go);
			// Fires the exit event before the dress-up scene is loaded additively with this
			// request as an argument.
			SingletonComponent<FlowManager>.Instance.SelectClientHeadshot(m_Request.AnchorName);

			m_ShouldHideOnClose = false;

			Dictionary<string, object> args = new Dictionary<string, object> { { "CLIENT_REQUEST", m_Request } };
			SingletonComponent<FlowManager>.Instance.TriggerAction("GO_TO_DRESS_UP", args, null, LoadSceneMode.Additive);
		}

		/// <summary>
		/// Width is the camera's full view width: orthographic size 5 gives a height of 10, times a
		/// screen ratio of 1.78 gives 17.8. The other axes keep the collider's current world bounds
		/// size, and the skip button's collider gets the same size.
		/// </summary>
		private void ResizeScrollItemCollider()
		{
			var colliderSize = m_ScrollItemCollider.bounds.size;
			colliderSize.x = CameraManager.Instance.MainCamera.orthographicSize * 2f * HardwareManager.Instance.ScreenRatio;
			m_ScrollItemCollider.size = colliderSize;

			var fullScreenCollider = m_FullScreenSkipButton.GetComponent<BoxCollider>();
			if (fullScreenCollider != null)
			{
				fullScreenCollider.size = colliderSize;
			}
		}

		private void InitializeText(List<string> hashtags)
		{
			// Resize the middle of the bubble so that there is space for hard requirement icons at the 
			// top of the client dialog popup.
			float requestIconHeight = m_HardRequirementsAnchor.GetRendererBounds().size.y + REQUEST_HEIGHT_PADDING;
			// The text collider is the centre bubble less the strip kept for requirement icons.
			Vector3 bubbleSize = m_CenterRenderer.bounds.size;
			bubbleSize.y -= requestIconHeight;
			m_TextDescriptionCollider.size = bubbleSize;

			// Set the box collider center so that the top left of the collider matches the top left of the bubble
			bubbleSize.x /= 2f;
			bubbleSize.y /= -2f;
			m_TextDescriptionCollider.center = bubbleSize;

			// Initialize the descriptions
			m_ClientName.UpdateText(m_Request.RequestData.Name.ToUpper());
			m_NarrativeDescription.UpdateText(m_Request.RequestData.GetNarrative(RequestData.eNarrativeState.IN, true));

			// Resize bubble based on text
			Vector3 narrativeSize = m_NarrativeDescription.gameObject.GetRendererBounds().size;
			// Each axis is the narrative size plus padding, capped at the bubble's current size.
			// For a 300-wide bubble, a 200-wide text gives 210, while a 400-wide text stays at
			// 300. The icon strip height is then added to y.
			var centerScale = m_CenterAnchor.localScale;
			centerScale.x = Mathf.Min(m_CenterRenderer.bounds.size.x, narrativeSize.x + BUBBLE_TEXT_PADDING);
			centerScale.y = Mathf.Min(m_CenterRenderer.bounds.size.y, narrativeSize.y + BUBBLE_TEXT_PADDING);
			centerScale.y += requestIconHeight;
			// Need to adjust the scale to account for the bubble root scaling
			m_CenterAnchor.localScale = centerScale / m_CenterRenderer.transform.localScale.x;

			// Realigned only after the centre anchor is rescaled, so the aligned pieces follow its
			// new size.
			foreach (var centeredRenderer in m_AligntoRenderers)
			{
				centeredRenderer.Realign();
			}

			foreach (var centeredScale in m_AligntoScales)
			{
				centeredScale.Realign();
			}

			// Align the hashtags with the contents of the message
			TextMesh messageTextMesh = m_NarrativeDescription.GetComponent<TextMesh>();
			// With hashtags, the text is replaced by the version with white-wrapped hashtags;
			// without any, every icon slot and its bounce anchor is hidden.
			if (hashtags.Count > 0)
			{
				messageTextMesh.text = HashtagTextPositionUtilities.SetHashtagPositions(messageTextMesh, true, m_HashtagIndices, m_Hashtags, null, OnSetHashtagTransform, OnSetHashtagDone, HASHTAG_Y_SPACE_SCALE_PADDING);
			}
			else
			{
				for (int index = 0; index < m_Hashtags.Count; index++)
				{
					m_Hashtags[index].gameObject.SetActive(false);
					m_HashtagBounceAnchors[index].gameObject.SetActive(false);
				}
			}

			string text = messageTextMesh.text;

			// Built from the final text; the mesh is then emptied so the typing starts from
			// nothing. Each '#' shown raises OnSpecialCharacterShown.
			m_TypewriterEffect = new TextTypewriterEffect(text, messageTextMesh, m_Frequency, PopInRequirements, SkipRequirementIcons);
			m_TypewriterEffect.SpecialCharacters.Add(HashtagTextPositionUtilities.HASHTAG_CHARACTER);
			m_TypewriterEffect.OnSpecialCharacterShown += OnSpecialCharacterShown;
			messageTextMesh.text = string.Empty;

			// Removing before adding keeps a single subscription if this runs more than once.
			m_FullScreenSkipButton.ButtonFiredResponse -= OnSkip;
			m_FullScreenSkipButton.ButtonFiredResponse += OnSkip;
			m_FullScreenSkipButton.SetEnabled(false);
		}

		private void OnSkip()
		{
			m_FullScreenSkipButton.SetEnabled(false);
			m_TelemetryTracker.DidSkipText = true;
			m_TypewriterEffect.Skip(true);
		}

		/// <summary>
		/// Showing starts typing and enables the full-screen skip. Hiding stops pulses, resets
		/// bounces, clears the text, hides the hashtag anchors and replays the intro.
		/// </summary>
		private void ShowTypewriterText()
		{
			if (m_IsCurrentlyDisplayed)
			{
				m_TypewriterEffect.ShowText();
				m_FullScreenSkipButton.SetEnabled(true);
			}
			else
			{
				foreach (Pulse pulse in m_RequirementPulses)
				{
					pulse.StopImmediate();
				}
				InitializeRequirementBounce();
				m_TypewriterEffect.ClearText();
				foreach (VFXController vfx in m_HashtagBounceAnchors)
				{
					vfx.gameObject.SetActive(false);
				}
				PlayIntro();
			}
		}

		/// <summary>
		/// Each used icon is placed REQUEST_ICON_SPACING to the right of the previous one; icons
		/// beyond the request count are deactivated.
		/// </summary>
		private void UpdateRequestIcons(List<string> requests)
		{
			for (int index = 0; index < m_RequestIcons.Count; ++index)
			{
				if (index < requests.Count)
				{
					m_RequestIcons[index].Initialize(requests[index]);

					if (index > 0)
					{
						Vector3 iconPos = m_RequestIcons[index].transform.position;
						iconPos.x = m_RequestIcons[index - 1].transform.position.x + REQUEST_ICON_SPACING;
						m_RequestIcons[index].transform.position = iconPos;
					}
				}
				else
				{
					m_RequestIcons[index].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// With no requirements it goes straight to the Go intro. Otherwise each requirement's
		/// BouncyScale bounces, and only the last one gets PlayGoIntro as its completion. This
		/// needs at least as many BouncyScales as requirements.
		/// </summary>
		private void PopInRequirements()
		{
			m_FullScreenSkipButton.SetEnabled(false);

			if (m_Request.RequestData.Requests.Count == 0)
			{
				PlayGoIntro();
				return;
			}
				

			for (int index = 0; index < m_Request.RequestData.Requests.Count; ++index)
			{
				if (index + 1 == m_Request.RequestData.Requests.Count)
				{
					m_RequirementBouncyScales[index].StartBounce(PlayGoIntro, OnRequirementStartBounce);
				}
				else
				{
					m_RequirementBouncyScales[index].StartBounce(null, OnRequirementStartBounce);
				}
			}
		}

		private void OnRequirementStartBounce()
		{
			AudioManager.Instance.PlaySFX(REQUEST_POP_IN_SFX_FILENAME);
		}

		private void PlayGoIntro()
		{
			if (m_IsLocked == false)
			{
				m_PlayButton.SetEnabled(true);
			}

			m_Animations.PlayGoIntro();
		}

		/// <summary>
		/// Uses the request's hashtag count, not the number of icons actually placed, so there must
		/// be at least that many bounce anchors.
		/// </summary>
		private void SkipRequirementIcons()
		{
			for (int index = 0; index < m_Request.RequestData.Hashtags.Count; ++index)
			{
				m_HashtagBounceAnchors[index].gameObject.SetActive(true);
				m_HashtagBounceAnchors[index].SkipVFX();
			}

			var requestCount = m_Request.RequestData.Requests.Count;
			for (int index = 0; index < requestCount; ++index)
			{
				m_RequirementBouncyScales[index].StopBounce(true);
			}

			PlayGoIntro();
		}

		/// <summary>
		/// Resets every BouncyScale, including those beyond the current request count.
		/// </summary>
		private void InitializeRequirementBounce()
		{
			for (int i = 0; i < m_RequirementBouncyScales.Count; i++)
			{
				m_RequirementBouncyScales[i].StopBounce(true);
				m_RequirementBouncyScales[i].Initialize(true);
			}
		}

		/// <summary>
		/// Moves the anchor to the centre of the hashtag's renderer bounds and reparents the icon
		/// under it. It stays hidden until its '#' is typed.
		/// </summary>
		private void OnSetHashtagTransform(int index, Transform hashtagTransform)
		{
			m_HashtagBounceAnchors[index].transform.position = hashtagTransform.gameObject.GetRendererBounds().center;
			hashtagTransform.parent = m_HashtagBounceAnchors[index].transform;
			m_HashtagBounceAnchors[index].Initialize();
			m_HashtagBounceAnchors[index].gameObject.SetActive(false);
		}

		/// <summary>
		/// index is the number of accepted hashtags. For example, with 2 placed and 3 slots, slot 2
		/// is hidden; when none were found, every slot is hidden.
		/// </summary>
		private void OnSetHashtagDone(int index, bool isFound)
		{
			for (int i = 0; i < m_Hashtags.Count; i++)
			{
				if (i >= index || isFound == false)
				{
					m_Hashtags[i].gameObject.SetActive(false);
					m_HashtagBounceAnchors[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Hashtags that TagManager rejected have no map entry, so their '#' does nothing here.
		/// Index 4 plays 4 % 3 = 1, the second sound.
		/// </summary>
		private void OnSpecialCharacterShown(int index)
		{
			if (m_HashtagIndices.ContainsKey(index))
			{
				// find the hashtag part that corresponds to the ith special character and renable it
				m_HashtagBounceAnchors[m_HashtagIndices[index]].gameObject.SetActive(true);
				m_HashtagBounceAnchors[m_HashtagIndices[index]].PlayEffect();
				m_Hashtags[m_HashtagIndices[index]].PlaySuccesVFX();
				AudioManager.Instance.PlaySFX(HASHTAGS_POP_IN_SFX_FILENAME[index % HASHTAGS_POP_IN_SFX_FILENAME.Length]);
			}
		}

        #region Telemetry

		/// <summary>
		/// Telemetry is always told of the exit, but the typewriter is paused only if this bubble
		/// is no longer displayed.
		/// </summary>
		private void OnBubbleExited(object sender, params object[] args)
		{
			// When bubble exits, either through scroll right or purchase, we need to pause its TTFB
			m_TelemetryTracker.OnBubbleExited(sender, args);

			if (!IsCurrentlyDisplayed)
			{
				m_TypewriterEffect.Pause(true);
			}
		}
        #endregion
    }
}
