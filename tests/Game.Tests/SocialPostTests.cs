/*
 * Plays the social-post and feed part of the game end to end. It covers a completed request's post
 * with its fame payoff, the boutique's follow-up payoff and phone, the feed's list and scroll bar,
 * and saving a post to the photo library. It also tests several payoff states on their own.
 * OpenDressUp resets progress, launches the flow on BOUTIQUE, waits for the boutique's idle state
 * and opens the dress-up for the first active request. The long tests go on from there with NEXT.
 * Every wait is an EngineLoop.RunUntil with a step limit. The small tests build single components
 * on bare GameObjects and set their fields by reflection.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using NorleRia;
using NorleRia.Boutique;
using NorleRia.Dressup.Requests;
using NorleRia.FamePayoff;
using NorleRia.FameSystem;
using NorleRia.SocialFeed;
using NorleRia.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SocialPostTests
    {
        /// <summary>
        /// A new start of the game with no fame, no clients and the first client done, on the
        /// dress-up of the first active request, opened from the boutique.
        /// </summary>
        private static ClientRequest OpenDressUp()
        {
            Engine.Reset();
            // Overwrites the saved requests and fame, and the second Reset then starts the game
            // anew on them.
            SaveManager.Instance.Save("Requests", string.Empty);
            SaveManager.Instance.Save("Fame", string.Empty);
            ProgressManager.Instance.HasCompletedFirstClient = true;
            Application.Quit();
            Engine.Reset();
            SceneContent.AddLoadingScreen();
            LocalizationManager.Instance.InitWithSavedLanguage();
            // Removing before adding leaves exactly one subscription, even if an earlier test left
            // the handler attached.
            SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            SceneManager.sceneLoaded += Scenes.PutViewInScene;
            var flow = FlowManager.Instance;
            flow.Initialize(FlowManager.DEFAULT_FLOW_RESOURCE_PATH, "BOUTIQUE");
            flow.Launch();
            // Waits until the boutique itself is idle, not just the flow, before the active
            // requests are read.
            EngineLoop.RunUntil(() => flow.CurrentView != null && !flow.IsBusy && Object.FindObjectOfType<BoutiqueContext>().CurrentState is BoutiqueIdleState, 300);
            var request = RequestManager.Instance.GetActiveRequests()[0];
            flow.TriggerAction("GO_TO_DRESS_UP", new Dictionary<string, object> { { "CLIENT_REQUEST", request } });
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "DRESS_UP" && !flow.IsBusy, 300);
            // The client popup's play button picks the client's headshot, which the boutique took.
            flow.SelectClientHeadshot(request.AnchorName);
            return request;
        }

        [Fact]
        public void ACompletedRequestBackInTheBoutiqueOpensItsPostWhoseFamePayoffShowsTheRequestsFameThenTheIdleBoutiquesPhoneOpensTheFeed()
        {
            var request = OpenDressUp();
            // Completes the request and adds its 150 fame directly. NEXT then carries the
            // completed request back to the boutique, which opens its post.
            var completed = RequestManager.Instance.OnRequestCompleted(request, 150, out bool isCompleted);
            FameManager.Instance.OnRequestCompleted(150);
            var flow = FlowManager.Instance;
            flow.TriggerAction("NEXT", new Dictionary<string, object> { { "CLIENT_REQUEST", completed } });
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "CLIENT_SOCIAL_POST", 300);
            var boutique = Object.FindObjectOfType<BoutiqueContext>();
            // While the post is up, the boutique sits in its payoff social post state.
            Assert.Equal(eBoutiqueStateId.PAYOFF_SOCIAL_POST_STATE, boutique.CurrentState.StateId);

            var post = flow.CurrentView;
            var payoff = Engine.GetField<FamePayoffContext>(post, "m_FamePayoffContext");
            var states = new List<string>();
            // Records each distinct payoff state in order of first appearance until the post is
            // OPENED, within 2000 steps. The assertion below checks that sequence.
            EngineLoop.RunUntil(() =>
            {
                if (payoff.CurrentState != null && !states.Contains(payoff.CurrentState.StateId))
                {
                    states.Add(payoff.CurrentState.StateId);
                }
                return post.State == View.eStateId.OPENED;
            }, 2000);
            Assert.Equal(new[] { "IDLE_STATE", "PAYOFF_START_PARTICLE", "PAYOFF_NUMBER_SCREENSHOT", "PAYOFF_TYPE_TEXT", "PAYOFF_HASHTAG", "PAYOFF_FAME_PARTICLE", "PAYOFF_FTUX_STATE" }, states);
            // The post shows the client from the last picture of the dress-up's photo shoot.
            Assert.Same(flow.SavedScreenshots[FlowManager.eScreenShotKey.PAYOFF_3], Engine.GetField<Renderer>(post, "m_PostImageDisplay").material.mainTexture);
            var postData = Engine.GetField<SetPostData>(post, "m_PostData");
            Assert.Equal(completed.Name, Engine.GetField<BoundedText>(postData, "m_ClientName").CurrentText);
            // The message is typed in full, then the mention is coloured.
            Assert.Equal(completed.GetNarrative(RequestData.eNarrativeState.OUT, true), Regex.Replace(postData.MessageTextMesh.text, "<[^>]+>", string.Empty));
            Assert.Contains("<color=#", postData.MessageTextMesh.text);
            // The particle state's counter shows the request's fame, 150, as text.
            Assert.Equal("150", Engine.GetField<BoundedText>(payoff.GetComponentInChildren<PayoffParticleState>(), "m_FameCountText").CurrentText);
            Assert.Equal(150, FameManager.Instance.TotalFame);
            // 150 fame is past the 120 that FameTests needs for rank 1. FamePayoffParameters is
            // expected to be null while the post is shown.
            Assert.Equal(1, FameManager.Instance.CurrentRank.RankNumber);
            Assert.Null(FameManager.Instance.FamePayoffParameters);

            // The first back button leaves the post. The boutique then runs the rank payoff before
            // the phone appears.
            Engine.GetField<List<ActionUIButton>>(postData, "m_BackButtons")[0].OnTouchUp();
            // Back in the boutique, the fame reached the first reward: its payoff follows the post.
            EngineLoop.RunUntil(() => boutique.CurrentState != null && boutique.CurrentState.StateId == eBoutiqueStateId.PAYOFF_POPUP_STATE, 600);
            Assert.Equal("BOUTIQUE", flow.CurrentView.Key);
            Assert.Equal(eBoutiqueStateId.PAYOFF_POPUP_STATE, boutique.CurrentState.StateId);
            // The phone stays hidden until the payoffs are tapped through.
            Assert.False(CellphoneAnimator.Instance.IsShown);

            BoutiquePayoffTests.TapThroughPayoffs(boutique);
            // Once the payoffs are done, the phone shows and its button opens the feed.
            Assert.True(CellphoneAnimator.Instance.IsShown);
            Engine.GetField<UIButton>(CellphoneAnimator.Instance, "m_Button").OnTouchUp();
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "SOCIAL_FEED", 300);
            Assert.Equal("SOCIAL_FEED", flow.CurrentView.Key);
        }

        [Fact]
        public void APayoffRunWithoutATouchBlockerHandsTheBackButtonBackWhenDone()
        {
            Engine.Reset();
            // A distinct delegate, so Assert.Same can tell it apart from any handler the payoff
            // sets.
            FlowManager.BackButtonPressed previous = () => { };
            FlowManager.Instance.OnBackButtonPressed = previous;
            var payoff = new GameObject("FamePayoffContext").AddComponent<FamePayoffContext>();
            // Initialized with a null first argument. Ending the context must restore the handler
            // that was set before.
            payoff.Initialize(null, true, true);
            payoff.OnContextDone();
            Assert.Same(previous, FlowManager.Instance.OnBackButtonPressed);
        }

        [Fact]
        public void AHashtagBounceSetUpWithItsAnchorAndNoIconIsReadyToBounce()
        {
            Engine.Reset();
            var state = new GameObject("PAYOFF_HASHTAG_BOUNCE_IN").AddComponent<PayoffHashtagBounceInState>();
            // Each callback field gets a CallBackComponent from SceneContent.Part, so Initialize
            // finds them without a scene.
            foreach (string name in new[] { "m_ShakeCallbackComponent", "m_TimelineCallbackComponent" })
            {
                Engine.SetField(state, name, SceneContent.Part<CallBackComponent>(state.gameObject, name));
            }
            var parameters = new Dictionary<string, object> { { PayoffHashtagBounceInState.HASHTAG_ANCHOR_PARAMETER, new GameObject("Anchor").transform } };
            // Record.Exception returns null when nothing is thrown, so this asserts that
            // Initialize succeeds with only an anchor.
            Assert.Null(Record.Exception(() => state.Initialize(parameters)));
        }

        [Fact]
        public void AHashtagWorthNoFameLeavesNoContextToStartAtTheLastOnesMidPoint()
        {
            Engine.Reset();
            var state = new GameObject("PAYOFF_HASHTAG").AddComponent<PayoffHashtagState>();
            Engine.SetField(state, "m_HashtagContexts", new List<FamePayoffContext> { new GameObject("Hashtag").AddComponent<FamePayoffContext>() });
            // Two hashtags but one context. The first hashtag is default-valued, with no anchor
            // and no fame. The second, the last, has an anchor and 20 fame.
            var hashtags = new List<TypeTextState.sHashtagPayoffValues> { new TypeTextState.sHashtagPayoffValues(), new TypeTextState.sHashtagPayoffValues { m_HashtagAnchor = new GameObject("Anchor").transform, m_FameAmount = 20 } };
            state.Initialize(new Dictionary<string, object> { { PayoffHashtagState.HASHTAG_LIST_PARAMETER, hashtags } });
            state.OnBegin();
            // What the hashtag's bounce calls at its mid-point.
            var onMidPoint = (System.Action)System.Delegate.CreateDelegate(typeof(System.Action), state, "OnMidPointComplete");
            Assert.Null(Record.Exception(onMidPoint));
        }

        [Fact]
        public void TheFeedListsThePostsOfFiveCompletedRequestsATouchAtItsScrollBarsEndsShowsTheLastOrTheFirstAndItClosesBackToTheBoutique()
        {
            OpenDressUp();
            var completed = new List<CompletedRequest>();
            for (int i = 0; i < 5; i++)
            {
                // Each completion inserts at index 0, so completed ends newest first. Likes of 100
                // to 104 tell the posts apart.
                completed.Insert(0, RequestManager.Instance.OnRequestCompleted(RequestManager.Instance.GetActiveRequests()[0], 100 + i, out bool isCompleted));
            }
            var flow = FlowManager.Instance;
            // NEXT without parameters leaves the dress-up, and the wait below ends on the idle
            // boutique.
            flow.TriggerAction("NEXT");
            BoutiqueContext boutique = null;
            EngineLoop.RunUntil(() => (boutique = Object.FindObjectOfType<BoutiqueContext>()) != null && boutique.CurrentState != null && boutique.CurrentState.StateId == eBoutiqueStateId.IDLE_STATE, 300);

            flow.TriggerAction("GO_TO_SOCIAL_FEED");
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "SOCIAL_FEED" && flow.CurrentView.State == View.eStateId.OPENED, 300);
            var builder = Engine.GetField<SocialFeedBuilder>(flow.CurrentView, "m_FeedBuilder");
            var posts = Engine.GetField<ScrollData>(builder, "m_ScrollData").ComponentList.ConvertAll(x => ((SocialPostDataItem)x).m_SocialPost);
            Assert.Equal(completed, posts.ConvertAll(x => Engine.GetField<CompletedRequest>(x, "m_Request")));
            Assert.Equal(completed.ConvertAll(x => x.Name), posts.ConvertAll(x => Engine.GetField<BoundedText>(x, "m_ClientName").CurrentText));
            // The feed reads newest first, so the fifth completion, with 104 likes, tops it.
            Assert.Equal(new[] { "104", "103", "102", "101", "100" }, posts.ConvertAll(x => Engine.GetField<BoundedText>(x, "m_Likes").CurrentText));
            var containers = Engine.GetField<ScrollItemController>(builder, "m_ScrollItemController").ItemContainers;
            // There are three item containers, and they hold the first three posts in order.
            Assert.Equal(containers.ConvertAll(x => x.transform), posts.GetRange(0, 3).ConvertAll(x => x.transform.parent));

            // The bar's far end shows the last post in a container in the window, its near end the first.
            var bar = Engine.GetField<List<SocialFeedScrollBar>>(flow.CurrentView, "m_Scrollbar")[0];
            foreach (var end in new[] { ("m_RightBarAnchor", posts[4]), ("m_LeftBarAnchor", posts[0]) })
            {
                // Touches the bar at this anchor by turning the anchor's world position into a
                // screen point with the bar's camera, then releases at once.
                bar.OnTouchBegan(new TouchEvent { position = Engine.GetField<Camera>(bar, "m_Camera").WorldToScreenPoint(Engine.GetField<Transform>(bar, end.Item1).position) });
                bar.OnTouchEnded(new TouchEvent());
                Assert.Contains(end.Item2.transform.parent.gameObject, containers);
                // The matching post must sit in one of the containers, and that container must be
                // within 5 units of x 0.
                Assert.InRange(end.Item2.transform.parent.position.x, -5f, 5f);
            }

            // CLOSE_GLAMGRAM closes the feed back to the idle boutique.
            flow.TriggerAction("CLOSE_GLAMGRAM");
            EngineLoop.RunUntil(() => (boutique = Object.FindObjectOfType<BoutiqueContext>()) != null && boutique.CurrentState != null && boutique.CurrentState.StateId == eBoutiqueStateId.IDLE_STATE, 300);
            Assert.Equal("BOUTIQUE", flow.CurrentView.Key);
        }

        [Fact]
        public void TheFeedsScrollBarTurnsOnWhenItsListGrowsKeepsItsTrackOnEachRefreshAndRefreshesWithoutAList()
        {
            BoutiqueTests.StartWithNoClients(true);
            BoutiqueTests.OpenBoutique();
            var flow = FlowManager.Instance;
            flow.TriggerAction("GO_TO_SOCIAL_FEED");
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "SOCIAL_FEED" && flow.CurrentView.State == View.eStateId.OPENED, 300);
            var bar = Engine.GetField<List<SocialFeedScrollBar>>(flow.CurrentView, "m_Scrollbar")[0];
            // With no completed requests, the bar is disabled.
            Assert.False(bar.enabled);

            for (int i = 0; i < 5; i++)
            {
                RequestManager.Instance.OnRequestCompleted(RequestManager.Instance.GetActiveRequests()[0], 100, out bool isCompleted);
            }
            // The posts are rebuilt before the bar refreshes, and the bar is then expected to be
            // enabled.
            Engine.GetField<SocialFeedBuilder>(flow.CurrentView, "m_FeedBuilder").RefreshPosts();
            bar.Refresh();
            Assert.True(bar.enabled);
            System.Func<float[]> bounds = () => new[] { Engine.GetField<Transform>(bar, "m_MinBound").position.x, Engine.GetField<Transform>(bar, "m_MaxBound").position.x };
            // The bounds read after one refresh must be unchanged by the next.
            var track = bounds();
            bar.Refresh();
            Assert.Equal(track, bounds());

            // Emptying the scroll controller and refreshing again must not throw.
            Engine.GetField<ScrollItemController>(bar, "m_ScrollItemController").ClearScrollController();
            Assert.Null(Record.Exception(bar.Refresh));
        }

        [Fact]
        public void APostShownAfterARequestWritesItsPicturesAndSavesToThePhotoLibraryOrShowsTheDeniedMessageAndOneOpenedFromTheFeedSavesToo()
        {
            FlowManager flow = null;
            // Runs once with the permission granted and once denied. Each pass starts a new game
            // through OpenDressUp, so flow is set again on each pass.
            foreach (bool isDenied in new[] { false, true })
            {
                var request = OpenDressUp();
                var completed = RequestManager.Instance.OnRequestCompleted(request, 100, out bool isCompleted);
                // Deletes the old screenshots, so the checks below pass only for files this post
                // wrote.
                if (Directory.Exists(Application.persistentDataPath + "/Screenshots"))
                {
                    Directory.Delete(Application.persistentDataPath + "/Screenshots", true);
                }
                flow = FlowManager.Instance;
                flow.TriggerAction("NEXT", new Dictionary<string, object> { { "CLIENT_REQUEST", completed } });
                EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "CLIENT_SOCIAL_POST" && flow.CurrentView.State == View.eStateId.OPENED, 2000);
                // Each post writes three PNGs: its PhotoKey with no prefix, with PROFILE_PICTURE_
                // and with WATERMARKED_.
                foreach (string tag in new[] { "", "PROFILE_PICTURE_", "WATERMARKED_" })
                {
                    Assert.True(File.Exists(Application.persistentDataPath + "/Screenshots/" + tag + completed.PhotoKey + ".png"));
                }
                SaveToPhotoLibrary(isDenied);
            }

            // After the loop, the post from the denied pass is still shown. Its back button
            // returns to the idle boutique.
            Engine.GetField<List<ActionUIButton>>(Engine.GetField<SetPostData>(flow.CurrentView, "m_PostData"), "m_BackButtons")[0].OnTouchUp();
            BoutiqueContext boutique = null;
            EngineLoop.RunUntil(() => (boutique = Object.FindObjectOfType<BoutiqueContext>()) != null && boutique.CurrentState != null && boutique.CurrentState.StateId == eBoutiqueStateId.IDLE_STATE && !flow.IsBusy, 600);
            flow.TriggerAction("GO_TO_SOCIAL_FEED");
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "SOCIAL_FEED" && flow.CurrentView.State == View.eStateId.OPENED, 300);
            // Opening the first feed post shows the post view again, and saving from there must
            // also work.
            var post = ((SocialPostDataItem)Engine.GetField<ScrollData>(Engine.GetField<SocialFeedBuilder>(flow.CurrentView, "m_FeedBuilder"), "m_ScrollData").ComponentList[0]).m_SocialPost;
            Engine.GetField<UIButton>(post, "m_Button").OnTouchUp();
            EngineLoop.RunUntil(() => flow.CurrentView.Key == "CLIENT_SOCIAL_POST" && flow.CurrentView.State == View.eStateId.OPENED, 300);
            SaveToPhotoLibrary(false);
        }

        /// <summary>
        /// Taps the shown post's download with the photo permission granted or denied: granted, the
        /// photo library stand-in gets one PNG and the confirmation shows; denied, nothing is written
        /// and the denied message shows. The message is closed back to the post.
        /// </summary>
        private static void SaveToPhotoLibrary(bool isDenied)
        {
            var flow = FlowManager.Instance;
            // Empties the library folder, so the count below covers only this save.
            if (Directory.Exists(PhotoLibrary.FolderPath))
            {
                Directory.Delete(PhotoLibrary.FolderPath, true);
            }
            PhotoLibrary.SetPermissionDenied(isDenied);
            Engine.GetField<UIButton>(Engine.GetField<SaveToCameraRoll>(flow.CurrentView, "m_CameraRoll"), "m_DownloadButton").OnTouchUp();
            EngineLoop.RunUntil(() => flow.CurrentView.Key == "NORLERIA_DIALOG_PROMPT" && flow.CurrentView.State == View.eStateId.OPENED, 300);
            // Counts PNG files, and a missing folder counts as zero.
            Assert.Equal(isDenied ? 0 : 1, Directory.Exists(PhotoLibrary.FolderPath) ? Directory.GetFiles(PhotoLibrary.FolderPath, "*.png").Length : 0);
            Assert.Equal(isDenied ? "Boutique can't save photos: allow the storage permission in your settings." : "The post is in your photo library.", Engine.GetField<LocalizedText>(flow.CurrentView, "m_MessageText").Value);
            // CLOSE returns from the message to the post. The permission is then reset, so later
            // saves are granted.
            flow.TriggerAction("CLOSE");
            EngineLoop.RunUntil(() => flow.CurrentView.Key == "CLIENT_SOCIAL_POST" && !flow.IsBusy, 300);
            PhotoLibrary.SetPermissionDenied(false);
        }
    }
}
