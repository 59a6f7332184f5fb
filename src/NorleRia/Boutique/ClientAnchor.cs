using System.Collections.Generic;
using NorleRia.Dressup;
using NorleRia.Dressup.Body;
using NorleRia.Dressup.Requests;
using NorleRia.Utilities;
using UnityEngine;

namespace NorleRia.Boutique
{
    /// <summary>
    /// A place in the boutique where a client stands with a request: it holds the client's
    /// character, the request bubble, the fade in and out, and the headshot that the off-screen
    /// hints show. A tap on the client opens the client popup.
    /// </summary>
    public class ClientAnchor : MonoBehaviour
    {
        #region Definitions

        /// <summary>
        /// The side of the boutique the anchor stands on.
        /// </summary>
        public enum eSide
        {
            LEFT,
            RIGHT,
        }

        #endregion

        #region Constants

        private const string CLIENT_POPUP_ACTION = "GO_TO_CLIENT_POPUP";
        private const string CLIENT_ANCHOR_PARAMETER = "CLIENT_ANCHOR";
        private const string CLIENT_REQUEST_PARAMETER = "CLIENT_REQUEST";
        private const int HEADSHOT_SIZE = 256;

        #endregion

        #region Fields

        [SerializeField]
        private eSide m_Side;

        [SerializeField]
        private Transform m_CharacterAnchor;

        [SerializeField]
        private ClientBubble m_Bubble;

        [SerializeField]
        private ClientAnchorFade m_Fade;

        [Tooltip("Covers the client and the bubble: a tap opens the client popup.")]
        [SerializeField]
        private UIButton m_Button;

        [SerializeField]
        private Camera m_HeadshotCamera;

        private ClientRequest m_Request;
        private Character m_Character;
        private bool m_IsNewClient;
        private bool m_IsTouchCancelled;
        private Vector3 m_AnchorScale = Vector3.one;

        #endregion

        #region Properties

        /// <summary>
        /// The request of the client standing here; it is given the anchor's name.
        /// </summary>
        public ClientRequest Request
        {
            get { return m_Request; }
            set
            {
                m_Request = value;
                if (m_Request != null)
                {
                    m_Request.AnchorName = gameObject.name;
                }
            }
        }

        public Character Character
        {
            get { return m_Character; }
        }

        public bool HasCharacter
        {
            get { return m_Character != null; }
        }

        public bool IsNewClient
        {
            get { return m_IsNewClient; }
        }

        public eSide Side
        {
            get { return m_Side; }
        }

        /// <summary>
        /// The scale the boutique gives the anchor.
        /// </summary>
        public Vector3 AnchorScale
        {
            get { return m_AnchorScale; }
        }

        /// <summary>
        /// The client's headshot, taken when the client is placed.
        /// </summary>
        public RenderTexture HintTexture { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Places the client of the request here: the client's character (the same one for the
        /// same anchor while the game runs; a new one without clothing), idling, the bubble and the
        /// fade, hidden for a new client until it arrives.
        /// </summary>
        public void Initialize(bool isNewClient)
        {
            m_IsNewClient = isNewClient;
            m_AnchorScale = transform.localScale;
            gameObject.SetActive(true);

            bool isKnownCharacter = CharacterManager.Instance.HasCharacter(m_Request.AnchorName);
            m_Character = CharacterManager.Instance.GetCharacter(m_Request.AnchorName);
            if (!isKnownCharacter)
            {
                CharacterGeneration.RandomizeCharacter(m_Character.PartCache);
                CharacterDressUp.Instance.RemoveAllClothing(m_Character.PartCache);
            }
            m_Character.transform.SetParent(m_CharacterAnchor, false);
            m_Character.transform.localPosition = Vector3.zero;
            m_Character.AnimationComponent.PlayDefaultIdle();

            RenderTexture headshot = null;
            CameraUtilities.AssignRenderTexture(ref headshot, "Headshot_" + gameObject.name, HEADSHOT_SIZE, HEADSHOT_SIZE);
            m_HeadshotCamera.targetTexture = headshot;
            m_HeadshotCamera.Render();
            m_HeadshotCamera.targetTexture = null;
            HintTexture = headshot;

            m_Bubble.Initialize();
            m_Fade.Initialize(ChangeLayer, m_Character.PartCache.LandanoAnimator.ToggleRoot, isNewClient);
            if (!isNewClient)
            {
                m_Fade.Show(true);
            }

            m_Button.ButtonDownResponse -= OnButtonDown;
            m_Button.ButtonDownResponse += OnButtonDown;
            m_Button.ButtonFiredResponse -= OnButtonFired;
            m_Button.ButtonFiredResponse += OnButtonFired;
        }

        /// <summary>
        /// Lets go of the character, which waits in the character pool for its next view.
        /// </summary>
        public void ReleaseCharacter()
        {
            if (m_Character != null)
            {
                CharacterManager.Instance.ResetCharacterTransform(m_Request.AnchorName, true, true);
                m_Character = null;
            }
        }

        /// <summary>
        /// The touch in progress does not open the popup.
        /// </summary>
        public void CancelTouches()
        {
            m_IsTouchCancelled = true;
        }

        public void FadeOutClient()
        {
            m_Fade.Hide();
        }

        public void FadeInClient(System.Action onDone)
        {
            m_Fade.Show(false, onDone);
        }

        public void ChangeLayer(string layerName)
        {
            if (m_Character != null)
            {
                m_Character.PartCache.ChangeCharacterLayer(LayerMask.NameToLayer(layerName));
            }
        }

        public void UpdateShadow()
        {
            m_Character.PartCache.EnableShadow(CharacterPartCache.SHADOW_CIRCLE);
        }

        public void ShowBubble()
        {
            m_Bubble.Show();
        }

        public void HideBubble()
        {
            m_Bubble.Hide();
        }

        public void ToggleButton(bool isEnabled)
        {
            m_Button.SetEnabled(isEnabled);
        }

        #endregion

        #region Private methods

        private void OnButtonDown()
        {
            m_IsTouchCancelled = false;
        }

        private void OnButtonFired()
        {
            if (!m_IsTouchCancelled)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { CLIENT_ANCHOR_PARAMETER, this },
                    { CLIENT_REQUEST_PARAMETER, m_Request },
                };
                FlowManager.Instance.TriggerAction(CLIENT_POPUP_ACTION, parameters);
            }
        }

        #endregion
    }
}
