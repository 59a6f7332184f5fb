/*
 * Drives a slide-in tray of cross-promotion app icons. It builds one scroll item per app in the
 * CrossPromoDrawer configuration, queues any images not found locally for download, and once
 * downloads finish shows only the items whose icon loaded, which sets TrayHasContent. Outside code
 * calls SetToAnchor to place the tray and SceneTrigger on scene entry and exit. ChangeState routes
 * each state to Hide or Show, which move three UIPanels and toggle the anchor objects. Per-frame
 * timers restart auto scrolling and auto-open the tray, while reachability and panel-animation
 * callbacks move the state between hidden-with-button and hidden-without-button.
 */
using TelraTia.BelnoTra.Styles;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Landano.CrossPromo
{
public class CrossPromoController : MonoBehaviour
{
	/// <summary>
	/// Selects the screen anchor that holds the tray, and the collider and sprite offsets
	/// UpdateTrayButton applies.
	/// </summary>
	public enum eScreenPosition
	{
		BOTTOM = 0,
		TOP = 1
	}

	/// <summary>
	/// ENTER values go through EnterScene and may open the tray; both LEAVE values hide it
	/// immediately with no tray button. The trigger field starts at NONE, the enum default.
	/// </summary>
	public enum eSceneTrigger
	{
		NONE = 0,
		CROSS_PROMO_ENTER = 1,
		CROSS_PROMO_LEAVE = 2,
		MAIN_MENU_ENTER = 3,
		MAIN_MENU_LEAVE = 4
	}

	/// <summary>
	/// The four hide values combine animated or immediate hiding with keeping or removing the tray
	/// button; ChangeState maps each one to Hide(immediate, hideTrayButton).
	/// </summary>
	public enum eState
	{
		HIDE_WITH_TRAY_BUTTON = 0,
		HIDE_IMMEDIATE_WITH_TRAY_BUTTON = 1,
		HIDE_WITHOUT_TRAY_BUTTON = 2,
		HIDE_IMMEDIATE_WITHOUT_TRAY_BUTTON = 3,
		SHOW = 4
	}

	/// <summary>
	/// Vertical offset of the panel's hidden position: positive when anchored to the top, negative
	/// at the bottom.
	/// </summary>
	private const float HIDDEN_POS_DIFFERENCE = 160f;

	private const float SCROLL_TIMEOUT = 3f;
	/// <summary>
	/// Seconds AccelerateScrolling takes to ramp from the current velocity to m_ScrollSpeed.
	/// </summary>
	private const float SCROLL_ACCELERATION_TIME = 2f;

	/// <summary>
	/// SaveManager keys that count entries into each scene; EnterScene compares the count with the
	/// configured open frequency.
	/// </summary>
	private const string TRAY_OPEN_FREQUENCY_CROSS_PROMO_KEY = "TrayOpenFrequencyCrossPromo";
	private const string TRAY_OPEN_FREQUENCY_MAIN_MENU_KEY = "TrayOpenFrequencyMainMenu";

	private const string TRAY_BUTTON_BOTTOM_OPENED = "MoreLandanoButton_LaunchScreen_OpenedState";
	private const string TRAY_BUTTON_BOTTOM_CLOSED = "MoreLandanoButton_LaunchScreen_ClosedState";
	private const string TRAY_BUTTON_TOP_OPENED = "MoreAppsButton_MainMenu_OpenedState";
	private const string TRAY_BUTTON_TOP_CLOSED = "MoreAppsButton_MainMenu_ClosedState";

	private const string SCROLL_DATA_ITEM = "CrossPromoScrollDataItem";

	/// <summary>
	/// Local images load from Resources at prefix/&lt;image path&gt;/icon, /mask or /highlight.
	/// </summary>
	private const string LOCAL_ASSET_PATH_PREFIX = "CrossPromoDrawer/";

	[SerializeField]
	private ScrollItemController m_ScrollItemController;
	[SerializeField]
	private float m_ScrollSpeed = 50f;
	[SerializeField]
	private MeshRenderer m_Background;
	[SerializeField]
	private MeshRenderer[] m_Borders;
	[SerializeField]
	private Transform m_Root;

	[SerializeField, Header("Panels")]
	private UIPanel m_Panel;
	[SerializeField]
	private UIPanel m_TopPanel;
	[SerializeField]
	private UIPanel m_BottomPanel;

	[SerializeField, Header("Anchors")]
	private Transform m_TopScreenAnchor;
	[SerializeField]
	private Transform m_BottomScreenAnchor;
	[SerializeField]
	private Transform m_TopButtonAnchor;
	[SerializeField]
	private Transform m_BottomButtonAnchor;
	[SerializeField]
	private Transform m_HideButtonAnchor;
	[SerializeField]
	private Transform m_ShowButtonAnchor;
	[SerializeField]
	private Transform m_HideOffscreenAnchor;

	[SerializeField, Header("Buttons")]
	private UIButton m_TrayButton;
	[SerializeField]
	private AtlasSprite m_TrayButtonSprite;
	[SerializeField]
	private UIButton m_HideButton;

	/// <summary>
	/// Starting at the timeout means scrolling begins on the first frame UpdateScroll is allowed to
	/// run, with no initial wait.
	/// </summary>
	private float m_ScrollTimer = SCROLL_TIMEOUT;
	/// <summary>
	/// Accumulates time toward the configured AutoOpenTime. Both Hide and a successful auto-open
	/// reset it.
	/// </summary>
	private float m_AutoOpenTimer = 0f;

	/// <summary>
	/// Holds the single acceleration coroutine. StartScroll stops it before starting a new one, and
	/// OnDestroy stops it.
	/// </summary>
	private Coroutine m_Coroutine = null;

	/// <summary>
	/// The initial value matters because ChangeState ignores requests for the current state, so an
	/// early HIDE_WITHOUT_TRAY_BUTTON request does nothing.
	/// </summary>
	private eState m_State = eState.HIDE_WITHOUT_TRAY_BUTTON;

	private bool m_PauseScrolling = true;
	/// <summary>
	/// Cleared only by EnterScene when the internet is reachable, or when reachability returns
	/// inside a valid scene.
	/// </summary>
	private bool m_PauseAutoOpen = true;
	/// <summary>
	/// Ensures ResetScrollController runs only on the first Show.
	/// </summary>
	private bool m_HasScrollControllerReset = false;

	private eScreenPosition m_CurrentPosition;
	/// <summary>
	/// Maps each app key from AppDetails to the CrossPromoItem inside its instantiated scroll item.
	/// Entries are never removed; an app that leaves the configuration has its item deactivated
	/// instead.
	/// </summary>
	private Dictionary<string, CrossPromoItem> m_CrossPromoItems = new Dictionary<string, CrossPromoItem>();

	/// <summary>
	/// True from an ENTER trigger until a LEAVE. While false, download results and a restored
	/// connection do not change the state.
	/// </summary>
	private bool m_ValidScene = false;
	private bool m_TrayHasContent = false;

	private eSceneTrigger m_CurrentSceneTrigger;

	public bool TrayHasContent
	{
		get { return m_TrayHasContent; }
	}

	public eSceneTrigger CurrentSceneTrigger
	{
		get { return m_CurrentSceneTrigger; }
	}

	/// <summary>
	/// UpdateScrollData at the end dereferences m_ScrollItemController without a null check, so
	/// that serialized reference must be assigned. CrossPromoDrawer must also already have a
	/// configuration.
	/// </summary>
	private void Awake()
	{
		if (m_ScrollItemController != null)
		{
			m_ScrollItemController.ScrollVelocity = m_ScrollSpeed;
		}

		if (m_HideOffscreenAnchor != null)
		{
			m_HideOffscreenAnchor.gameObject.SetActive(false);
		}
		if (m_ShowButtonAnchor != null)
		{
			m_ShowButtonAnchor.gameObject.SetActive(false);
		}
		if (m_HideButtonAnchor != null)
		{
			m_HideButtonAnchor.gameObject.SetActive(false);
		}

		if (m_TrayButton != null)
		{
			m_TrayButton.ButtonFiredResponse += OnTrayButtonFired;
		}
		if (m_HideButton != null)
		{
			m_HideButton.ButtonFiredResponse += OnHideButtonFired;
		}

		if (m_Panel != null)
		{
			m_Panel.PanelAnimationComplete += OnPanelAnimationComplete;
		}

		CrossPromoDrawer.ConfigurationUpdated += OnConfigurationUpdated;
		LandanoInternetReachability.Instance.RegisterCallback(OnInternetReachabilityChanged);

		SetupBackground();

		UpdateScrollData();
	}

	private void OnDestroy()
	{
		// Reachability is only unregistered while its instance still exists.
		if (!LandanoInternetReachability.IsInstanceNull)
		{
			LandanoInternetReachability.Instance.UnRegisterCallback(OnInternetReachabilityChanged);
		}

		if (m_TrayButton != null)
		{
			m_TrayButton.ButtonFiredResponse -= OnTrayButtonFired;
		}
		if (m_HideButton != null)
		{
			m_HideButton.ButtonFiredResponse -= OnHideButtonFired;
		}

		if (m_Panel != null)
		{
			m_Panel.PanelAnimationComplete -= OnPanelAnimationComplete;
		}

		CrossPromoDrawer.ConfigurationUpdated -= OnConfigurationUpdated;

		if (m_Coroutine != null)
		{
			StopCoroutine(m_Coroutine);
			m_Coroutine = null;
		}
	}

	private void Update()
	{
		UpdateScroll();
		UpdateAutoOpen();
	}

	/// <summary>
	/// The position is stored first because UpdateTrayButton reads m_CurrentPosition to choose its
	/// sprites and offsets.
	/// </summary>
	public void SetToAnchor(eScreenPosition screenPosition)
	{
		m_CurrentPosition = screenPosition;

		if (screenPosition == eScreenPosition.BOTTOM)
		{
			SetToBottomAnchor();
		}
		else if (screenPosition == eScreenPosition.TOP)
		{
			SetToTopAnchor();
		}

		UpdateTrayButton();
	}

	public void SceneTrigger(eSceneTrigger sceneTrigger)
	{
		// Repeating the same trigger is ignored, so a second ENTER in a row does not increment the
		// saved frequency count again.
		if (m_CurrentSceneTrigger == sceneTrigger)
		{
			return;
		}

		m_CurrentSceneTrigger = sceneTrigger;

		switch (m_CurrentSceneTrigger)
		{
			case eSceneTrigger.CROSS_PROMO_ENTER:
				EnterScene(TRAY_OPEN_FREQUENCY_CROSS_PROMO_KEY, CrossPromoDrawer.Instance.Configuration.TrayOpenFrequencyCrossPromo);
				break;
			case eSceneTrigger.CROSS_PROMO_LEAVE:
				m_PauseAutoOpen = true;
				m_ValidScene = false;
				ChangeState(eState.HIDE_IMMEDIATE_WITHOUT_TRAY_BUTTON);
				break;
			case eSceneTrigger.MAIN_MENU_ENTER:
				EnterScene(TRAY_OPEN_FREQUENCY_MAIN_MENU_KEY, CrossPromoDrawer.Instance.Configuration.TrayOpenFrequencyMainMenu);
				break;
			case eSceneTrigger.MAIN_MENU_LEAVE:
				m_PauseAutoOpen = true;
				m_ValidScene = false;
				ChangeState(eState.HIDE_IMMEDIATE_WITHOUT_TRAY_BUTTON);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// m_State is assigned before Hide or Show runs because both call UpdateTrayButton, which reads
	/// m_State to choose the open or closed sprite.
	/// </summary>
	private void ChangeState(eState newState)
	{
		if (m_State == newState)
		{
			return;
		}

		m_State = newState;

		switch (newState)
		{
			case eState.HIDE_WITH_TRAY_BUTTON:
				Hide(false, false);
				break;
			case eState.HIDE_IMMEDIATE_WITH_TRAY_BUTTON:
				Hide(true, false);
				break;
			case eState.HIDE_WITHOUT_TRAY_BUTTON:
				Hide(false, true);
				break;
			case eState.HIDE_IMMEDIATE_WITHOUT_TRAY_BUTTON:
				Hide(true, true);
				break;
			case eState.SHOW:
				Show();
				break;
			default:
				break;
		}
	}

	private void OnConfigurationUpdated(CrossPromoConfiguration config)
	{
		UpdateScrollData();
	}

	/// <summary>
	/// Syncs the items with the configuration. A copy of the current keys is made, and each key
	/// still present in the configuration is removed from that copy, so whatever remains belongs to
	/// dropped apps and is deactivated. Any image not found under local Resources is queued with
	/// the downloader. Keys seen for the first time get a prefab instance parented under the scroll
	/// data. Nothing happens at all if the controller has neither ScrollData nor initial data.
	/// </summary>
	private void UpdateScrollData()
	{
		var mainConfig = CrossPromoDrawer.Instance.Configuration;
		GameObject scrollDataItem = Resources.Load<GameObject>(SCROLL_DATA_ITEM);
		GameObject result = null;

		// Falls back to the controller's initial scroll data when ScrollData has not been assigned
		// yet.
		ScrollData scrollData = m_ScrollItemController.ScrollData == null
			? m_ScrollItemController.m_InitialScrollData : m_ScrollItemController.ScrollData;
		List<string> itemsToRemove = new List<string>(m_CrossPromoItems.Keys);

		if (scrollData != null)
		{
			foreach (string key in mainConfig.AppDetails.Keys)
			{
				itemsToRemove.Remove(key);

				bool iconFound = false;
				bool maskFound = false;
				bool highlightFound = false;

				if (mainConfig[key].UseLocalAssets)
				{
					string localIconPath = System.IO.Path.Combine(LOCAL_ASSET_PATH_PREFIX, mainConfig[key].TrayIconImagePath);
					localIconPath = System.IO.Path.Combine(localIconPath, "icon");
					string localMaskPath = System.IO.Path.Combine(LOCAL_ASSET_PATH_PREFIX, mainConfig[key].MaskImagePath);
					localMaskPath = System.IO.Path.Combine(localMaskPath, "mask");
					string localHighlightPath = System.IO.Path.Combine(LOCAL_ASSET_PATH_PREFIX, mainConfig[key].HighlightImagePath);
					localHighlightPath = System.IO.Path.Combine(localHighlightPath, "highlight");
					iconFound = Resources.Load<Texture2D>(localIconPath) != null;
					maskFound = Resources.Load<Texture2D>(localMaskPath) != null;
					highlightFound = Resources.Load<Texture2D>(localHighlightPath) != null;
				}

				// Downloads are requested whenever local assets are disabled or the local texture
				// is missing, checked separately for each of the three images.
				if (!iconFound)
				{
					CrossPromoImageDownloader.AddImageRequest(mainConfig[key].TrayIconImagePath);
				}
				if (!maskFound)
				{
					CrossPromoImageDownloader.AddImageRequest(mainConfig[key].MaskImagePath);
				}
				if (!highlightFound)
				{
					CrossPromoImageDownloader.AddImageRequest(mainConfig[key].HighlightImagePath);
				}

				if (!m_CrossPromoItems.ContainsKey(key))
				{
					// New items start with their CrossPromoItem inactive; OnDownloadComplete
					// activates them once an icon exists.
					result = GameObjectCreateScrollDataItem(scrollDataItem, key);
					result.transform.parent = scrollData.transform;
				}
			}

			for (int i = 0; i < itemsToRemove.Count; i++)
			{
				m_CrossPromoItems[itemsToRemove[i]].gameObject.SetActive(false);
			}

			scrollData.RefreshComponentList();

			// OnDownloadComplete runs when the queued downloads finish and decides which items
			// become visible.
			CrossPromoImageDownloader.DownloadImages(OnDownloadComplete, this);
		}
	}

	/// <summary>
	/// Tags the instance's ScrollDataItem with the app key and registers its CrossPromoItem.
	/// Dictionary.Add throws on a duplicate key, so callers check ContainsKey first.
	/// </summary>
	private GameObject GameObjectCreateScrollDataItem(GameObject resourcesPrefab, string appName)
	{
		GameObject result = Instantiate(resourcesPrefab);
		ScrollDataItem scrollDataItem = result.GetComponent<ScrollDataItem>();
		scrollDataItem.ItemId = appName;
		CrossPromoItem crossPromoItem = result.GetComponentInChildren<CrossPromoItem>();
		crossPromoItem.gameObject.SetActive(false);

		m_CrossPromoItems.Add(appName, crossPromoItem);

		return result;
	}

	/// <summary>
	/// Recomputes TrayHasContent from scratch for every configured app that has an item. The icon
	/// comes from local assets first, then from the downloader; mask and highlight fall back to the
	/// downloader only when the result is SUCCESS. Each item is active only when its icon was
	/// found.
	/// </summary>
	private void OnDownloadComplete()
	{
		var mainConfig = CrossPromoDrawer.Instance.Configuration;
		var appDetails = mainConfig.AppDetails;

		bool wasTrayVisible = m_TrayHasContent;
		m_TrayHasContent = false;

		foreach (string key in appDetails.Keys)
		{
			if (m_CrossPromoItems.ContainsKey(key))
			{
				bool iconFound = false;

				m_CrossPromoItems[key].SetStore(mainConfig[key].StoreKey, mainConfig.AppCampaignToken, mainConfig.ProviderToken);

				Texture2D iconTexture = null;
				Texture2D maskTexture = null;
				Texture2D highlightTexture = null;

				if (mainConfig[key].UseLocalAssets)
				{
					string localIconPath = System.IO.Path.Combine(LOCAL_ASSET_PATH_PREFIX, mainConfig[key].TrayIconImagePath);
					localIconPath = System.IO.Path.Combine(localIconPath, "icon");
					string localMaskPath = System.IO.Path.Combine(LOCAL_ASSET_PATH_PREFIX, mainConfig[key].MaskImagePath);
					localMaskPath = System.IO.Path.Combine(localMaskPath, "mask");
					string localHighlightPath = System.IO.Path.Combine(LOCAL_ASSET_PATH_PREFIX, mainConfig[key].HighlightImagePath);
					localHighlightPath = System.IO.Path.Combine(localHighlightPath, "highlight");
					iconTexture = Resources.Load<Texture2D>(localIconPath);
					maskTexture = Resources.Load<Texture2D>(localMaskPath);
					highlightTexture = Resources.Load<Texture2D>(localHighlightPath);
					if (iconTexture != null)
					{
						m_TrayHasContent = true;
						iconFound = true;
					}
				}

				// iconTexture is taken from the download data even when Result is not SUCCESS, but
				// iconFound then stays false and the item is deactivated.
				if (!iconFound || !mainConfig[key].UseLocalAssets)
				{
					CrossPromoImageData iconImageData = CrossPromoImageDownloader.GetImageDataForApp(mainConfig[key].TrayIconImagePath);
					iconTexture = iconImageData.Image;

					if (iconImageData.Result == eDownloadResult.SUCCESS)
					{
						m_TrayHasContent = true;
						iconFound = true;
					}
				}

				if (maskTexture == null)
				{
					CrossPromoImageData maskImageData = CrossPromoImageDownloader.GetImageDataForApp(mainConfig[key].MaskImagePath);
					if (maskImageData.Result == eDownloadResult.SUCCESS)
					{
						maskTexture = maskImageData.Image;
					}
				}

				if (highlightTexture == null)
				{
					CrossPromoImageData highlightImageData = CrossPromoImageDownloader.GetImageDataForApp(mainConfig[key].HighlightImagePath);
					if (highlightImageData.Result == eDownloadResult.SUCCESS)
					{
						highlightTexture = highlightImageData.Image;
					}
				}

				m_CrossPromoItems[key].SetImages(iconTexture, maskTexture, highlightTexture);

				m_CrossPromoItems[key].gameObject.SetActive(iconFound);
			}
		}

		ScrollData scrollData = m_ScrollItemController.ScrollData == null
			? m_ScrollItemController.m_InitialScrollData : m_ScrollItemController.ScrollData;
		scrollData.RefreshComponentList();

		// Inside a scene, losing all content removes the tray button, and content that newly
		// appeared brings up the button. If content was already visible, the current state,
		// possibly SHOW, is kept.
		if (m_ValidScene)
		{
			if (!m_TrayHasContent)
			{
				ChangeState(eState.HIDE_WITHOUT_TRAY_BUTTON);
			}
			else if (!wasTrayVisible)
			{
				ChangeState(eState.HIDE_WITH_TRAY_BUTTON);
			}
		}
	}

	/// <summary>
	/// Opens the tray when the saved count is a multiple of the frequency. With frequency 3,
	/// entries counted 0, 3 and 6 open it, while 1 and 2 only show the tray button. A frequency of
	/// 0 never opens it. Offline, the state is left alone, but the count is still incremented and
	/// saved.
	/// </summary>
	private void EnterScene(string frequencySaveKey, int configFrequency)
	{
		int count = SaveManager.Instance.Load(frequencySaveKey, 0);

		m_ValidScene = true;
		if (LandanoInternetReachability.Instance.IsInternetReachable)
		{
			m_PauseAutoOpen = false;
			if (configFrequency != 0 && count % configFrequency == 0)
			{
				ChangeState(eState.SHOW);
			}
			else
			{
				ChangeState(eState.HIDE_WITH_TRAY_BUTTON);
			}
		}

		count++;

		SaveManager.Instance.Save(frequencySaveKey, count);
	}

	/// <summary>
	/// Losing the connection hides the tray button in any scene. Regaining it only restores the
	/// button inside a valid scene.
	/// </summary>
	private void OnInternetReachabilityChanged(bool isReachable)
	{
		if (!isReachable)
		{
			m_PauseAutoOpen = true;
			ChangeState(eState.HIDE_WITHOUT_TRAY_BUTTON);
		}
		else if (m_ValidScene)
		{
			m_PauseAutoOpen = false;
			ChangeState(eState.HIDE_WITH_TRAY_BUTTON);
		}
	}

	/// <summary>
	/// Resets the auto-open timer, stops scrolling and refreshes the button sprite before moving
	/// panels. The immediate path sets the anchors itself, while the animated path leaves them to
	/// OnPanelAnimationComplete. The top and bottom panels are shown again only when the tray has
	/// content; otherwise they keep their current state.
	/// </summary>
	private void Hide(bool hideImmediately, bool hideTrayButton)
	{
		m_AutoOpenTimer = 0f;

		m_PauseScrolling = true;
		m_ScrollItemController.StopScroll();

		UpdateTrayButton();

		if (hideImmediately)
		{
			m_HideOffscreenAnchor.gameObject.SetActive(false);
			m_ShowButtonAnchor.gameObject.SetActive(!hideTrayButton);

			m_Panel.HideImmediate(false);

			if (hideTrayButton)
			{
				m_TopPanel.HideImmediate(false);
				m_BottomPanel.HideImmediate(false);
			}
			else if (m_TrayHasContent)
			{
				m_TopPanel.Show(true, true, false);
				m_BottomPanel.Show(true, true, false);
			}
		}
		else
		{
			m_Panel.Hide(true, true, false);
			if (hideTrayButton)
			{
				m_TopPanel.Hide(true, true, false);
				m_BottomPanel.Hide(true, true, false);
			}
			else if (m_TrayHasContent)
			{
				m_TopPanel.Show(true, true, false);
				m_BottomPanel.Show(true, true, false);
			}
		}
	}

	/// <summary>
	/// Returns without effect when there is no content or the panel is already visible. The hide
	/// button anchor is enabled only in the top position.
	/// </summary>
	private void Show()
	{
		if (!m_TrayHasContent || !m_Panel.IsHidden)
		{
			return;
		}

		if (m_CurrentPosition == eScreenPosition.TOP)
		{
			m_HideButtonAnchor.gameObject.SetActive(true);
		}

		UpdateTrayButton();

		m_ShowButtonAnchor.gameObject.SetActive(true);
		m_HideOffscreenAnchor.gameObject.SetActive(true);
		m_PauseScrolling = false;

		if (!m_HasScrollControllerReset)
		{
			m_HasScrollControllerReset = true;
			m_ScrollItemController.ResetScrollController();
		}

		m_Panel.Show(true, true, false);
		m_TopPanel.Show(true, true, false);
		m_BottomPanel.Show(true, true, false);
	}

	/// <summary>
	/// When the hide animation ends, the show-button anchor stays active only for states that keep
	/// the tray button.
	/// </summary>
	private void OnPanelAnimationComplete(bool isHidden)
	{
		if (isHidden)
		{
			if (m_HideOffscreenAnchor != null)
			{
				m_HideOffscreenAnchor.gameObject.SetActive(false);
			}
			if (m_ShowButtonAnchor != null)
			{
				m_ShowButtonAnchor.gameObject.SetActive(m_State != eState.HIDE_WITHOUT_TRAY_BUTTON && m_State != eState.HIDE_IMMEDIATE_WITHOUT_TRAY_BUTTON);
			}
			if (m_HideButtonAnchor != null)
			{
				m_HideButtonAnchor.gameObject.SetActive(false);
			}
		}
	}

	private void OnHideButtonFired()
	{
		ChangeState(eState.HIDE_WITH_TRAY_BUTTON);
	}

	/// <summary>
	/// Acts as a toggle, except that in the cross-promo scenes pressing it while the tray is open
	/// does nothing.
	/// </summary>
	private void OnTrayButtonFired()
	{
		if (m_State != eState.SHOW)
		{
			ChangeState(eState.SHOW);
		}
		else if (m_CurrentSceneTrigger != eSceneTrigger.CROSS_PROMO_ENTER && m_CurrentSceneTrigger != eSceneTrigger.CROSS_PROMO_LEAVE)
		{
			ChangeState(eState.HIDE_WITH_TRAY_BUTTON);
		}
	}

	/// <summary>
	/// Tints the background with the style's primary color. Reading .material gives the first
	/// border its own material instance, tinted at Darken(…, 0.5f); that one instance is then
	/// shared by every border through sharedMaterial.
	/// </summary>
	private void SetupBackground()
	{
		if (m_Background != null)
		{
			Material m = m_Background.material;

			if (m != null)
			{
				m.SetColor("_Color", (Color)BUIStyle.Instance.Style.PrimaryColor);
			}
		}

		if (m_Borders != null && m_Borders.Length > 0 && m_Borders[0] != null)
		{
			Material m = m_Borders[0].material;

			if (m != null)
			{
				m.SetColor("_Color", (Color)ColorExtensions.Darken(BUIStyle.Instance.Style.PrimaryColor, 0.5f));

				for (int i = 0; i < m_Borders.Length; i++)
				{
					Renderer r = m_Borders[i];
					if (r != null) { r.sharedMaterial = m; }
				}
			}
		}
	}

	/// <summary>
	/// Only a MomentumScrollBehaviour can be accelerated; any other behaviour gets no automatic
	/// scroll.
	/// </summary>
	private void StartScroll()
	{
		if (m_ScrollItemController != null && m_ScrollItemController.IsScrollable)
		{
			MomentumScrollBehaviour scroll = m_ScrollItemController.ScrollBehaviour as MomentumScrollBehaviour;
			if (scroll != null)
			{
				if (m_Coroutine != null)
				{
					StopCoroutine(m_Coroutine);
					m_Coroutine = null;
				}
				m_Coroutine = StartCoroutine(AccelerateScrolling(scroll, m_ScrollSpeed, SCROLL_ACCELERATION_TIME));
			}
		}
	}

	/// <summary>
	/// Ramps speed linearly: acceleration = (target − start) / time. For example, from 0 to 50 over
	/// 2 s gives 25 per second, about 0.42 per frame at 60 fps. Because time is checked before the
	/// last step is added, the final speed can slightly overshoot the target. The ramp stops early
	/// once scrolling is paused.
	/// </summary>
	IEnumerator AccelerateScrolling(MomentumScrollBehaviour scrollBehaviour, float velocity, float timeToVelocity)
	{
		float newSpeed = scrollBehaviour.ScrollVelocity;
		float time = 0f;
		float acceleration = (velocity - newSpeed) / timeToVelocity;
		bool forwardDirection = velocity >= 0;

		while (time < timeToVelocity)
		{
			if (m_PauseScrolling)
			{
				yield break;
			}

			time += Time.deltaTime;
			newSpeed += acceleration * Time.deltaTime;
			scrollBehaviour.ScrollLoop(newSpeed, forwardDirection);
			yield return null;
		}
	}

	private void UpdateScroll()
	{
		// Counts only while the tray is unpaused, scrollable and idle. After more than
		// SCROLL_TIMEOUT seconds it restarts the scroll and resets the timer.
		if (!m_PauseScrolling && m_ScrollItemController != null && m_ScrollItemController.IsScrollable && !m_ScrollItemController.IsScrolling)
		{
			m_ScrollTimer += Time.deltaTime;
			if (m_ScrollTimer > SCROLL_TIMEOUT)
			{
				StartScroll();
				m_ScrollTimer = 0f;
			}
		}
	}

	private void UpdateAutoOpen()
	{
		// An AutoOpenTime of 0 disables auto-open. Otherwise the tray opens after that many
		// seconds unpaused and not shown.
		if (CrossPromoDrawer.Instance.Configuration.AutoOpenTime != 0f && !m_PauseAutoOpen && m_State != eState.SHOW)
		{
			m_AutoOpenTimer += Time.deltaTime;
			if (m_AutoOpenTimer > CrossPromoDrawer.Instance.Configuration.AutoOpenTime)
			{
				m_AutoOpenTimer = 0f;
				ChangeState(eState.SHOW);
			}
		}
	}

	/// <summary>
	/// Offsets are mirrored between positions: the top uses a collider center of −25 and a closed
	/// sprite at −32.5, the bottom +25 and +32.5. The opened sprite always sits at the origin. The
	/// tray button must carry a BoxCollider.
	/// </summary>
	private void UpdateTrayButton()
	{
		var boxCollider = m_TrayButton.GetComponent<BoxCollider>();
		if (m_CurrentPosition == eScreenPosition.TOP)
		{
			boxCollider.center = new Vector3(0, -25, 0);
			if (m_State == eState.SHOW)
			{
				m_TrayButtonSprite.SwitchSprite(TRAY_BUTTON_TOP_OPENED);
				m_TrayButtonSprite.transform.localPosition = new Vector3(0, 0, 0);
			}
			else
			{
				m_TrayButtonSprite.SwitchSprite(TRAY_BUTTON_TOP_CLOSED);
				m_TrayButtonSprite.transform.localPosition = new Vector3(0, -32.5f, 0);
			}
		}
		else if (m_CurrentPosition == eScreenPosition.BOTTOM)
		{
			boxCollider.center = new Vector3(0, 25, 0);
			if (m_State == eState.SHOW)
			{
				m_TrayButtonSprite.SwitchSprite(TRAY_BUTTON_BOTTOM_OPENED);
				m_TrayButtonSprite.transform.localPosition = new Vector3(0, 0, 0);
			}
			else
			{
				m_TrayButtonSprite.SwitchSprite(TRAY_BUTTON_BOTTOM_CLOSED);
				m_TrayButtonSprite.transform.localPosition = new Vector3(0, 32.5f, 0);
			}
		}
	}

	/// <summary>
	/// The ContextMenu entries run these from the inspector; they do not update m_CurrentPosition
	/// or the tray button.
	/// </summary>
	[ContextMenu("Set To Top Anchor")]
	private void SetToTopAnchor()
	{
		SetToAnchor(HIDDEN_POS_DIFFERENCE, this.m_TopScreenAnchor, this.m_BottomButtonAnchor);
	}

	[ContextMenu("Set To Bottom Anchor")]
	private void SetToBottomAnchor()
	{
		SetToAnchor(-HIDDEN_POS_DIFFERENCE, this.m_BottomScreenAnchor, this.m_TopButtonAnchor);
	}

	/// <summary>
	/// Resets the panel, gives it the hidden offset and hides it at once. It then reparents the
	/// root and the show-button anchor, keeping their local transforms. Note that a top screen
	/// anchor is paired with the bottom button anchor, and the bottom screen anchor with the top
	/// one.
	/// </summary>
	private void SetToAnchor(float hiddenPosDifference, Transform mainAnchor, Transform offsetAnchor)
	{
		if (m_Panel != null)
		{
			m_Panel.transform.localPosition = Vector3.zero;
			m_Panel.m_HiddenPositionDiff = new Vector3(0f, hiddenPosDifference, 0f);
			m_Panel.HideImmediate(false);
		}

		if (m_Root != null && mainAnchor != null)
		{
			m_Root.SetParent(mainAnchor, false);
		}

		if (m_ShowButtonAnchor != null && offsetAnchor != null)
		{
			m_ShowButtonAnchor.SetParent(offsetAnchor, false);
		}
	}
}
}
