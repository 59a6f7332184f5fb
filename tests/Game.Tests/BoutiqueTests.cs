/*
 * Drives the boutique scene through the real flow from test code. OpenBoutique resets the engine,
 * runs an optional setup, starts the flow on the BOUTIQUE view and steps frames until the boutique
 * reaches the wanted state. StartWithNoClients clears the saved requests, camera position and fame
 * beforehand, and Application.Quit followed by another OpenBoutique serves as a restart that keeps
 * the save. The tests tap buttons, move the camera and read private fields through Engine.GetField
 * and SetField to check clients, anchors, hints, transitions and ad rewards.
 */
using System.Linq;
using NorleRia;
using NorleRia.Boutique;
using NorleRia.Boutique.Hints;
using NorleRia.ClientPopup;
using NorleRia.Dressup.Requests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BoutiqueTests
    {
        /// <summary>
        /// A new start of the game on the boutique, run until the boutique reaches the state (idle
        /// by default).
        /// </summary>
        internal static BoutiqueContext OpenBoutique(string stateId = null, System.Action setUp = null)
        {
            // A null state id stands for the idle state.
            stateId = stateId ?? eBoutiqueStateId.IDLE_STATE;
            Engine.Reset();
            // The setup runs after the reset and before localization and the flow start. Resources
            // it adds and values it sets are therefore in place when the boutique first loads.
            setUp?.Invoke();
            LocalizationManager.Instance.InitWithSavedLanguage();
            // Removing the handler before adding it keeps it registered once, however many times
            // this helper runs. Removing a handler that is not registered does nothing.
            SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            SceneManager.sceneLoaded += Scenes.PutViewInScene;
            FlowManager.Instance.Initialize(FlowManager.DEFAULT_FLOW_RESOURCE_PATH, "BOUTIQUE");
            FlowManager.Instance.Launch();
            BoutiqueContext boutique = null;
            // The lambda stores each frame's lookup in boutique, so after the loop it holds the
            // last context found. The wait is capped at 300 frames, and its outcome is checked by
            // the assert below.
            EngineLoop.RunUntil(() => (boutique = Object.FindObjectOfType<BoutiqueContext>()) != null && boutique.CurrentState != null && boutique.CurrentState.StateId == stateId, 300);
            Assert.Equal(stateId, boutique.CurrentState.StateId);
            return boutique;
        }

        internal static void StartWithNoClients(bool hasCompletedFirstClient)
        {
            Engine.Reset();
            // Empty strings are saved for the requests, camera position and fame, so the next run
            // starts without them.
            SaveManager.Instance.Save("Requests", string.Empty);
            SaveManager.Instance.Save("CameraPosition", string.Empty);
            SaveManager.Instance.Save("Fame", string.Empty);
            ProgressManager.Instance.HasCompletedFirstClient = hasCompletedFirstClient;
            // This ends the run. The tests rely on the values saved above being read back by the
            // next OpenBoutique.
            Application.Quit();
        }

        private static string[] Clients(BoutiqueContext boutique)
        {
            // Each active anchor becomes anchorName:clientId. The list is sorted so that runs can
            // be compared whatever the anchor order.
            return boutique.ClientController.ActiveAnchors.Select(x => x.name + ":" + x.Request.RequestData.ClientId).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void TheBoutiqueOpensWithTheFirstClientIdlingThenItsSavedClientsAtTheirAnchors()
        {
            // With the first client not yet completed, only the first-client anchor is filled,
            // with CLIENT_01 idling and a hint shown.
            StartWithNoClients(false);
            var boutique = OpenBoutique();
            Assert.Equal(new[] { "FtuxClientAnchor:CLIENT_01" }, Clients(boutique));
            var ftux = boutique.ClientController.ActiveAnchors[0];
            Assert.True(ftux.HasCharacter && ftux.HintTexture != null);
            Assert.True(ftux.Character.PartCache.LandanoAnimator.IsPlaying("Idle_01"));

            // Completing that request and restarting places three clients. This check compares
            // only their ids, not the anchors they got.
            RequestManager.Instance.OnRequestCompleted(ftux.Request, 0, out bool completed);
            Application.Quit();
            var placed = Clients(OpenBoutique());
            Assert.Equal(3, placed.Length);
            Assert.Equal(new[] { "CLIENT_02", "CLIENT_03", "CLIENT_04" }, placed.Select(x => x.Split(':')[1]).OrderBy(x => x));
            Application.Quit();

            // A further restart must put the same clients at the same anchors and mark none of
            // them as new.
            boutique = OpenBoutique();
            Assert.Equal(placed, Clients(boutique));
            Assert.All(boutique.ClientController.ActiveAnchors, x => Assert.False(x.IsNewClient));
        }

        [Fact]
        public void ANewClientArrivesThroughTheNewClientState()
        {
            StartWithNoClients(false);
            // The boutique stops at the new client state, where the first client is flagged new
            // and its fade has not shown yet.
            var boutique = OpenBoutique(eBoutiqueStateId.NEW_CLIENT_STATE);
            var client = boutique.ClientController.ActiveAnchors[0];
            var fade = Engine.GetField<ClientAnchorFade>(client, "m_Fade");
            Assert.True(client.IsNewClient);
            Assert.False(fade.IsShown);

            // Once idle, the fade has shown and no new client is left to bring in.
            EngineLoop.RunUntil(() => boutique.CurrentState.StateId == eBoutiqueStateId.IDLE_STATE, 300);
            Assert.True(fade.IsShown);
            Assert.Null(boutique.GetNextNewClient());
        }

        [Fact]
        public void TappingAClientOpensItsRequestAndPlayGoesToTheDressUpWithIt()
        {
            StartWithNoClients(false);
            var client = OpenBoutique().ClientController.ActiveAnchors[0];
            var request = client.Request;
            // The anchor's button is a private field; it is pressed with a touch down and a touch
            // up.
            var button = Engine.GetField<UIButton>(client, "m_Button");
            button.OnTouchDown();
            button.OnTouchUp();
            var flow = FlowManager.Instance;
            // Waits until the client popup is the current view and the flow has finished changing
            // views.
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "CLIENT_POPUP" && !flow.IsBusy, 300);

            var bubble = Engine.GetField<RequestBubbleVisuals>(flow.CurrentView, "m_RequestBubble");
            // The popup's bubble holds the very request object of the tapped client and uses the
            // anchor name as its client id.
            Assert.Same(request, Engine.GetField<ClientRequest>(bubble, "m_Request"));
            Assert.Equal(client.name, bubble.ClientId);
            // Play answers once the bubble's intro has typed the request and popped its requirements.
            Assert.True(EngineLoop.RunUntil(() => Engine.GetField<bool>(bubble.PlayButton, "m_IsEnabled"), 300) < 300);
            bubble.PlayButton.OnTouchUp();
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "DRESS_UP" && !flow.IsBusy, 300);
            Assert.Equal("DRESS_UP", flow.CurrentView.Key);
            // The dress-up view receives the same request object as its CLIENT_REQUEST parameter.
            Assert.Same(request, flow.CurrentView.GetParameter("CLIENT_REQUEST"));
        }

        [Fact]
        public void AClientSlidingUpToItsRequestReachesTheSameScaleEachTime()
        {
            StartWithNoClients(true);
            var client = OpenBoutique().ClientController.ActiveAnchors[0];
            var transition = Engine.GetField<ClientRequestTransition>(Object.FindObjectOfType<BoutiqueView>(), "m_ClientRequestTransition");
            // Worked case: a target scale of 1 over an anchor scale of (2, 2, 1) gives a local
            // scale of (0.5, 0.5, 1), since 0.5 × 2 = 1 on x and y and 1 × 1 = 1 on z.
            Engine.SetField(transition, "m_TargetScale", Vector3.one);
            Engine.SetField(client, "m_AnchorScale", new Vector3(2f, 2f, 1f));
            // The transition runs twice and must land on the same scale both times, so it cannot
            // build on the scale left by the first run.
            for (int i = 0; i < 2; i++)
            {
                bool isDone = false;
                transition.StartTransition(client, () => isDone = true);
                EngineLoop.RunUntil(() => isDone, 100);
                Assert.Equal(new Vector3(0.5f, 0.5f, 1f), client.transform.localScale);
            }
        }

        [Fact]
        public void AClientOffScreenGetsTheHintOfItsSideTheClosestFirst()
        {
            StartWithNoClients(true);
            var boutique = OpenBoutique();
            var hints = Engine.GetField<System.Collections.Generic.List<OffscreenHint>>(boutique.Hints, "m_Hints");
            // The clients are sorted from left to right. The camera is then placed on the middle
            // one's x at z -1000.
            var clients = boutique.ClientController.ActiveAnchors.OrderBy(x => x.transform.position.x).ToArray();
            CameraManager.Instance.MainCamera.transform.position = new Vector3(clients[1].transform.position.x, 0f, -1000f);
            EngineLoop.Frame();

            // With the middle client in view, the first hint tracks the left client and the second
            // hint the right one.
            Assert.Same(clients[0], Engine.GetField<ClientAnchor>(hints[0], "m_CurrentClient"));
            Assert.Same(clients[2], Engine.GetField<ClientAnchor>(hints[1], "m_CurrentClient"));

            // With the camera 2000 units right of the rightmost client, all three clients are off
            // to the same side. The first hint then takes the closest of them, the rightmost.
            CameraManager.Instance.MainCamera.transform.position = new Vector3(clients[2].transform.position.x + 2000f, 0f, -1000f);
            EngineLoop.Frame();
            Assert.Same(clients[2], Engine.GetField<ClientAnchor>(hints[0], "m_CurrentClient"));
        }

        [Fact]
        public void RequestsBeyondTheFreeAnchorsWaitWithoutAnAnchor()
        {
            StartWithNoClients(true);
            // The setup adds a requests asset allowing five active requests for clients A to E,
            // before the flow starts and reads it.
            var boutique = OpenBoutique(null, () => Resources.Add("Requests/Requests", new TextAsset("{ \"m_MaxActiveRequests\": 5, \"m_Requests\": [ { \"m_ClientId\": \"A\" }, { \"m_ClientId\": \"B\" }, { \"m_ClientId\": \"C\" }, { \"m_ClientId\": \"D\" }, { \"m_ClientId\": \"E\" } ] }")));

            Assert.Equal(3, boutique.ClientController.ActiveAnchors.Count);
            var requests = RequestManager.Instance.GetActiveRequests();
            Assert.Equal(5, requests.Count);
            // Three anchors are filled, so two of the five active requests have no anchor name: 5
            // - 3 = 2.
            Assert.Equal(2, requests.Count(x => string.IsNullOrEmpty(x.AnchorName)));
        }
    
        [Fact]
        public void AWatchedAdPaysItsRewardAndTheAdsButtonAnswersAgainInIdleAndAnAdNotShownOrAWrongAgeGateAnswerChangesNothing()
        {
            StartWithNoClients(true);
            var boutique = OpenBoutique(null, () =>
            {
                // The network is marked reachable before the ad helper initializes.
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                Landano.Advertisements.AdvertisementHelper.Initialize();
            });
            var adsButton = TopBarManager.Instance.AdsButton;
            // This is true once HAT_002 is in the hat catalogue that the call returns with its
            // second argument true. The test treats that as the ad reward being offered.
            System.Func<bool> isRewardOffered = () => NorleRia.Dressup.Clothing.CatalogueManager.Instance.GetClothing(NorleRia.Dressup.eClothingCategory.HAT, true).Exists(x => x.ID == "HAT_002");

            // With no ad filled yet, a correct age gate answer leaves the boutique idle, still
            // handling touches and with no reward.
            adsButton.OnTouchUp();
            CrossPromoTests.AnswerAgeGate(true, false);
            Assert.Equal(eBoutiqueStateId.IDLE_STATE, boutique.CurrentState.StateId);
            Assert.True(TouchManager.Instance.IsHandlingTouches);
            Assert.False(isRewardOffered());

            // FillAd makes a reward ad ready. A wrong age gate answer still changes nothing, and
            // only the next tap with a correct answer pays the reward.
            AppLovin.FillAd(string.Empty, true);
            adsButton.OnTouchUp();
            CrossPromoTests.AnswerAgeGate(false, false);
            Assert.Equal(eBoutiqueStateId.IDLE_STATE, boutique.CurrentState.StateId);
            Assert.False(isRewardOffered());
            adsButton.OnTouchUp();
            CrossPromoTests.AnswerAgeGate(true, false);
            try
            {
                // The paid reward moves the boutique into its ad reward payoff state.
                Assert.Equal(eBoutiqueStateId.PAYOFF_AD_REWARD_STATE, boutique.CurrentState.StateId);
                Assert.True(boutique.DidAdPayoff);
                Assert.True(isRewardOffered());

                // Back in idle, the ads button answers again.
                BoutiquePayoffTests.TapThroughPayoffs(boutique);
                adsButton.OnTouchUp();
                Engine.RunUntilIdle();
                Assert.Equal("AGE_GATE", FlowManager.Instance.CurrentView.Key);
            }
            finally
            {
                // The other tests start with no ad reward earned.
                SaveManager.Instance.Save("UnlockedAdRewards", string.Empty);
                SaveManager.Instance.Save("WatchedAdRewards", 0);
                // Quitting inside the finally block ends the run even when an assert above fails.
                Application.Quit();
            }
        }
    }
}
