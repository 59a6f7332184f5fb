/*
 * Runs the boutique screen as a flow context. It wires together the camera, hint, upgrade and
 * client controllers and the payoff overlay, and exposes them to the boutique states through
 * properties. Initialize sets everything up but leaves client buttons, touches and rewarded ads
 * off. StartStateId names START_STATE as the first state, and the locks are lifted only when a
 * state calls OnIdleStateStarted. A watched rewarded ad sends the flow into
 * PAYOFF_AD_REWARD_STATE. CloseView saves the camera position that the next Initialize restores
 * and unregisters the ad and connectivity callbacks that Initialize registered.
 */
using System.Collections.Generic;
using Landano;
using UnityEngine;
using NorleRia.FameSystem;
using NorleRia.AdRewards;
using NorleRia.Dressup.Requests;
using NorleRia.Boutique.UpgradeSystem;
using NorleRia.Boutique.Hints;
using NorleRia.Rewards;
using NorleRia.Flow;

namespace NorleRia.Boutique
{
    public class BoutiqueContext : FlowContext
    {
		private const string MORE_APPS_LOCATION = "MainMenu";
		private const string MORE_APPS_PREFAB_PATH = "Prefabs/MoreApps/MoreAppsButtonMainMenu";

        [Header("Boutique")]
        [SerializeField]
        private CameraController m_CameraController;

        [SerializeField]
        private HintController m_HintController;

        [SerializeField]
        private UpgradeController m_UpgradeController;

        [SerializeField]
        private ClientController m_ClientController;

        [Header("Payoff")]
        [SerializeField]
        private PayoffOverlay m_PayoffOverlay;
		
        /// <summary>
        /// Clients returned by m_ClientController.Initialize. GetNextNewClient hands them out
        /// oldest first and removes each one it returns.
        /// </summary>
        private List<ClientAnchor> m_NewClients = new List<ClientAnchor>();

        /// <summary>
        /// Set by GetNextUpgrade. It is null before that call, or when no upgrade matches the next
        /// payoff reward.
        /// </summary>
        private BaseUpgrade m_PayoffUpgrade;

        private bool m_HasJustUpgraded;

        /// <summary>
        /// Request passed in under CLIENT_REQUEST. It stays null when the key is absent or the
        /// value is not a RequestData.
        /// </summary>
        private RequestData m_CompletedRequest;

		/// <summary>
		/// Returned as a string through eBoutiqueStateId's implicit conversion.
		/// </summary>
		protected override string StartStateId 
		{
			get 
			{
				return eBoutiqueStateId.START_STATE;
			}
		}

        public HintController Hints
        {
            get { return m_HintController; }
        }

        public PayoffOverlay PayoffOverlay
        {
            get { return m_PayoffOverlay; }
        }

        public BaseUpgrade PayoffUpgrade
        {
            get { return m_PayoffUpgrade; }
        }

        public CameraController CameraController
        {
            get { return m_CameraController; }
        }

        public bool HasJustUpgraded
        {
            get { return m_HasJustUpgraded; }
            set { m_HasJustUpgraded = value; }
        }

        public RequestData CompletedRequest
        {
            get { return m_CompletedRequest; }
        }

        public ClientController ClientController
        {
            get { return m_ClientController; }
        }

        public bool DidTriggerRTA { get; set; }
		public bool DidAdPayoff { get; set; }

        public override void Initialize(Dictionary<string, object> parameters)
		{
			base.Initialize(parameters);

			// The back button is disabled while FameManager reports a pending payoff, and
			// OnIdleStateStarted enables it again.
			SingletonComponent<TopBarManager>.Instance.BackButtonIsEnabled(
                !FameManager.Instance.HasPayoff);

            // The ad button is tied to the ID of the next ad reward. CloseView unregisters these
            // same three handlers.
            SingletonComponent<TopBarManager>.Instance.RegisterToAdButton(AdRewardManager.Instance.GetNextReward().ID,
				new System.Action(OnAdSuccess), 
				new System.Action(OnAdFail), 
				new System.Action<bool>(OnAgeGateResult));

			LandanoInternetReachability.Instance.RegisterCallback(OnInternetStatusChanged);

            if (parameters.ContainsKey("CLIENT_REQUEST"))
            {
                m_CompletedRequest = parameters["CLIENT_REQUEST"] as RequestData;
            }
            
			// Showing the overlay calls FadeOutClients through its onBegin hook, so the clients
			// fade whenever a payoff overlay starts.
			m_PayoffOverlay.Initialize(m_ClientController.FadeOutClients);

			// The anchors that the camera fallback and the hint controller read below come from
			// this call, so it runs before them.
			m_NewClients = m_ClientController.Initialize();

            // Holds the camera position saved by the last CloseView. When none is stored, the view
            // starts on the first active client anchor. If both are null, the Vector3 cast below
            // throws.
            Vector3? cameraPosition = ProgressManager.Instance.CameraPosition;
			if( cameraPosition == null)
            {
                cameraPosition = m_ClientController.GetFirstActiveAnchorPosition();
			}

			m_CameraController.Initialize((Vector3)cameraPosition, OnScrollStarted );

			m_HintController.Initialize(m_ClientController.ActiveAnchors);

			m_UpgradeController.Initialize();
            // Client buttons stay off until OnIdleStateStarted turns them on.
            m_ClientController.ToggleButtons(false);
        }

        public override void StartFlow()
        {
			SingletonComponent<CellphoneAnimator>.Instance.SetButtonAction("GO_TO_SOCIAL_FEED");

            base.StartFlow();
			
			// The phone is shown only when returning from the social feed with some fame earned;
			// otherwise it is hidden.
			if (FlowManager.Instance.LastActiveViewKey == "SOCIAL_FEED" && FameManager.Instance.TotalFame > 0)
			{
				SingletonComponent<CellphoneAnimator>.Instance.Show(true, null);
			}
			else
			{
				SingletonComponent<CellphoneAnimator>.Instance.Hide(true, null);
			}

			// Rewarded ads and touch input stay off through the opening states, and
			// OnIdleStateStarted restores both.
			SingletonComponent<TopBarManager>.Instance.SetRewardedAdsActive(false, true);
			SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;	
        }
        
        public override void GainFocus(Dictionary<string, object> parameters)
		{
			base.GainFocus(parameters);

            // DONT_REFRESH lets a caller regain focus without recomputing the back-button state.
            if (!parameters.ContainsKey("DONT_REFRESH"))
            {
				SingletonComponent<TopBarManager>.Instance.BackButtonIsEnabled(!FameManager.Instance.HasPayoff);
            }
        }

        /// <summary>
        /// Entry point of the idle state. It undoes the locks applied by Initialize, StartFlow and
        /// OnAdSuccess on hints, camera, clients, buttons, ad button and touches, and clears
        /// DidAdPayoff for the next payoff.
        /// </summary>
        public void OnIdleStateStarted()
        {
            m_HintController.ShowHints();

            m_CameraController.ToggleTouches(true);

			m_UpgradeController.OnIdleReached();

            m_PayoffOverlay.Hide(false);

            m_ClientController.FadeInClients();
            m_ClientController.UpdateShadows();
            m_ClientController.ToggleBubbles(true);
            m_ClientController.ToggleButtons(true);
            
            DidAdPayoff = false;

            SingletonComponent<TopBarManager>.Instance.BackButtonIsEnabled(true);
            SingletonComponent<TopBarManager>.Instance.SetRewardedAdsActive(true, true);
            SingletonComponent<TopBarManager>.Instance.RefreshAndroidBackButtonAction();
            SingletonComponent<TopBarManager>.Instance.RefreshDepth(SingletonComponent<FlowManager>.Instance.CurrentView);

            SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;   
        }

        public void GetNextUpgrade()
        {
			// Upgrade whose RewardId matches FameManager's next payoff reward, or null if none
			// matches.
			m_PayoffUpgrade = m_UpgradeController.GetUpgrade(FameManager.Instance.NextPayoffReward);
        }

        public ClientAnchor GetNextNewClient()
        {
            // Pops from the front: with clients [A, B], successive calls return A, then B, then
            // null.
            ClientAnchor result = null;

            if (m_NewClients.Count > 0)
            {
                result = m_NewClients[0];
                m_NewClients.RemoveAt(0);
            }

            return result;
        }

        public IList<PurchaseableUpgrade> GetPurchasableUpgrades()
        {
			// Returns exact PurchaseableUpgrade instances only, because includeInherited false
			// excludes subclasses.
			return m_UpgradeController.GetUpgrades<PurchaseableUpgrade>( false );
        }

		public void Refresh()
		{
			// Reinitializes the asset controller and every upgrade.
			m_UpgradeController.Refresh();
		}

        public void SkipUpgrades()
        {
            m_UpgradeController.SkipUpgrades();
        }

        public override void CloseView( Dictionary<string, object> parameters)
		{
			base.CloseView(parameters);

			m_HintController.HideHints(true);

            // Stored so the next Initialize reopens the view at the same scroll position.
            ProgressManager.Instance.CameraPosition = CameraManager.Instance.MainCamera.transform.position;

            // New delegates over the same instance methods compare equal to the ones registered,
            // so removal matches them.
            SingletonComponent<TopBarManager>.Instance.UnregisterFromAdButton(
				new System.Action(OnAdSuccess), 
				new System.Action(OnAdFail), 
				new System.Action<bool>(OnAgeGateResult));
			
			LandanoInternetReachability.Instance.UnRegisterCallback(OnInternetStatusChanged);
        }

        public override void OnViewClosed()
        {
            // Characters are released before the base class finishes closing the view.
            m_ClientController.ReleaseCharacters();

            SingletonComponent<TopBarManager>.Instance.SetRewardedAdsActive(false, false);

            base.OnViewClosed();
        }

        /// <summary>
        /// Scroll callback handed to m_CameraController in Initialize. It is forwarded to clients
        /// and upgrades.
        /// </summary>
        private void OnScrollStarted()
        {
            m_ClientController.OnCameraScroll();
            m_UpgradeController.OnCameraScroll();
        }
        
        /// <summary>
        /// Locks hints, clients, upgrade buttons, camera and the ad button before switching to the
        /// ad payoff state. OnIdleStateStarted undoes all of these.
        /// </summary>
        private void OnAdSuccess()
        {
			AdRewardManager.Instance.OnAdWatched();

            m_HintController.HideHints(false);
            
            m_ClientController.FadeOutClients();
            m_UpgradeController.DisableButtons();

            m_CameraController.ToggleTouches(false);

            SingletonComponent<TopBarManager>.Instance.AdsButton.SetEnabled(false);

            SetCurrentState(eBoutiqueStateId.PAYOFF_AD_REWARD_STATE);
        }

        /// <summary>
        /// Turns touches back on when the ad fails.
        /// </summary>
        private void OnAdFail()
        {
            SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;
        }

        private void OnAgeGateResult(bool result)
        {
            // A passed age gate turns touches off. They come back through OnAdFail or
            // OnIdleStateStarted.
            if (result)
            {
                SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;
            }
        }

        private void OnInternetStatusChanged(bool status)
		{
            // Coming online re-enables rewarded ads only while in the idle state. Going offline
            // always disables them.
            if(status)
			{
				if(CurrentState.StateId == eBoutiqueStateId.IDLE_STATE)
					SingletonComponent<TopBarManager>.Instance.SetRewardedAdsActive( true, true);
			}
			else
			{
				SingletonComponent<TopBarManager>.Instance.SetRewardedAdsActive( false, false );
			}
		}
		
    }
}
