/*
 * A cross-promo app button shows an age gate when pressed and, if the gate is passed, opens the
 * promoted app's App Store page. A press also logs a telemetry event when the item has a scroll
 * parent. Callers supply the store key and tokens through SetStore, and the textures through
 * SetImages. The icon and mask also become the age gate's shape-challenge images when the drawer
 * configuration enables them. Awake hooks the button and finds the owning ScrollDataItem, and
 * OnDestroy unhooks the button. GetButtonResolution sizes a button from the drawer configuration
 * and the screen DPI.
 */
using UnityEngine;
using TelraTia.AgeGates;
using TelraTia.Telemetry;

namespace Landano.CrossPromo
{
    public class CrossPromoItem : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// The event name is this prefix followed by the parent scroll item's ItemId.
        /// </summary>
        private const string BUTTON_FIRED_EVENT_NAME_PREFIX = "CrossPromo.AppPressed.";

        private const string MAIN_TEXTURE = "_MainTex";
        private const string MASK_TEXTURE = "_SrcTex";

        private const int DEFAULT_SCALE_FACTOR = 1;
        private const int DEFAULT_RESOLUTION = 128;

        private const string CROSS_PROMO_CAMPAIGN_TOKEN = "LaunchPage_";
        private const string MAIN_MENU_CAMPAIGN_TOKEN = "MainMenu_";

        private const string CAMPAIGN_TOKEN_ENTRY_PREFIX = "CrossPromoDrawer_";
        private const string STORE_URL_PREFIX = "https://itunes.apple.com/app/apple-store/";
        private const string CAMPAIGN_TOKEN_PREFIX = "ct=";
        private const string PROVIDER_TOKEN_PREFIX = "pt=";
        private const string APP_ID_PREFIX = "id";

        /// <summary>
        /// Baseline DPI for one unit of ScreenScale; it also replaces a reported DPI of zero or
        /// less.
        /// </summary>
        private const float DEFAULT_DPI = 132f;
        private const float DEFAULT_SCREEN_SCALE = 1f;

        [SerializeField] private UIButton m_Button = null;
        [SerializeField] private MeshRenderer m_Image = null;
        [SerializeField] private MeshRenderer m_Highlight = null;

		/// <summary>
		/// Found once in Awake; while null, presses log no telemetry.
		/// </summary>
		private ScrollDataItem m_ParentScrollDataItem = null;

		// Age Gate
		private Texture2D m_AgeGateImage = null;
		private Texture2D m_AgeGateMask = null;
        
		// URL info
		private string m_StoreKey = null;
		private string m_AppCampaignToken = null;
		private string m_ProviderToken = null;

        private static float ScreenScale
        {
            get
            {
                float dpi = Screen.dpi;
                // Screen.dpi reports 0 when the platform can't determine it, which gives a scale
                // of 1 here.
                if (dpi <= 0f)
                {
                    dpi = DEFAULT_DPI;
                }
                // Floor keeps the scale a whole multiple of the baseline, and at least 1. For
                // example, 326 dpi / 132 = 2.47, which floors to 2.
                return Mathf.Max(1f, Mathf.Floor(dpi / DEFAULT_DPI));
            }
        }
        #endregion

        //---------------------------------------------------------------------

        private void Awake()
        {
            if (m_Button != null)
            {
                m_Button.ButtonFiredResponse += ButtonFired;
            }

			// Record the parent scroll data item (if one exists).  If our parent is not a scroll
			// item directly, we need to check for an ItemContainer parent
			if (transform.parent != null)
			{
				// Only the direct parent is checked, first for a ScrollDataItem and then for an
				// ItemContainer that holds one.
				m_ParentScrollDataItem = transform.parent.GetComponent<ScrollDataItem>();
				if (m_ParentScrollDataItem == null)
				{
					var itemContainer = transform.parent.GetComponent<ItemContainer>();
					if (itemContainer != null)
					{
						m_ParentScrollDataItem = itemContainer.ScrollDataItem;
					}
				}
			}
        }

        //---------------------------------------------------------------------

        private void OnDestroy()
        {
            if (m_Button != null)
            {
                m_Button.ButtonFiredResponse -= ButtonFired;
            }
        }

        //---------------------------------------------------------------------

        public void SetStore(string storeKey, string trackableCampaignToken, string providerToken)
        {
            // Stored as given and only read in AgeGateSucceeded, so these values must be set
            // before a player passes the age gate.
            m_StoreKey = storeKey;
            m_AppCampaignToken = trackableCampaignToken;
            m_ProviderToken = providerToken;
        }

        //---------------------------------------------------------------------

        public void SetImages(Texture2D icon, Texture2D mask, Texture2D highlight)
        {
            // Renderer.material gives this renderer its own material copy. A null icon or mask
            // leaves the current texture in place.
            if (m_Image != null &&  m_Image.material != null)
            {
                if (icon != null)
                {
                    m_Image.material.SetTexture(MAIN_TEXTURE, icon);
                }

                if (mask != null)
                {
                    m_Image.material.SetTexture(MASK_TEXTURE, mask);
                }
            }

            // Highlight image should be complementary with icon image.
            if (m_Highlight != null && m_Highlight.material != null && highlight != null)
            {
                m_Highlight.material.SetTexture(MAIN_TEXTURE, highlight);
            }
            
			// Add the images to the age gate
			m_AgeGateImage = icon;
			m_AgeGateMask = mask;
        }

        //---------------------------------------------------------------------

        public static Vector3 GetButtonResolution()
        {
            // Needs the drawer instance and its configuration to exist. With ScreenScale 2 and
            // imageScale 1 the result is (256, 256, 1), and z is always DEFAULT_SCALE_FACTOR.
            float imageScale = SingletonComponent<CrossPromoDrawer>.Instance.Configuration.StandardImageResolution / DEFAULT_RESOLUTION;
            float resolutionScale = ScreenScale * imageScale;
            Vector3 buttonResolution = new Vector3(DEFAULT_RESOLUTION * resolutionScale, DEFAULT_RESOLUTION * resolutionScale, DEFAULT_SCALE_FACTOR);
            return buttonResolution;
        }

        #region On Button Fired

        private void ButtonFired()
        {
		    // Without a scroll parent, no event is logged, but the age gate is still shown.
		    if (m_ParentScrollDataItem != null)
		    {
		        LandanoTelemetry.LogEvent(BUTTON_FIRED_EVENT_NAME_PREFIX + m_ParentScrollDataItem.ItemId, null, true);
		    }

			var builder = new AgeGateBuilder();
			builder.ChallengeType = AgeGate.eChallengeType.SHAPE_IMAGE;
			builder.Succeeded += AgeGateSucceeded;
            // Without this flag, the SHAPE_IMAGE challenge is shown with no image or mask
            // parameters.
            if (SingletonComponent<CrossPromoDrawer>.Instance.Configuration.ShowAgeGateImage)
			{
                builder.ChallengeParameters.Add("IMAGE_SHAPE_GATE", m_AgeGateImage);
                builder.ChallengeParameters.Add("MASK_SHAPE_GATE", m_AgeGateMask);
			}
			builder.ShowAgeGate();
        }

        //---------------------------------------------------------------------

        /// <summary>
        /// Opens the promoted app's store page with the drawer's campaign and provider tokens.
        /// </summary>
        private void AgeGateSucceeded()
        {
            Application.OpenURL(STORE_URL_PREFIX + APP_ID_PREFIX + m_StoreKey + "?" + PROVIDER_TOKEN_PREFIX + m_ProviderToken
                + "&" + CAMPAIGN_TOKEN_PREFIX + CAMPAIGN_TOKEN_ENTRY_PREFIX + m_AppCampaignToken);
        }

        #endregion
    }
}
