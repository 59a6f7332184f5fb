/*
 * Tests the cross-promo tray: how often it opens on main-menu visits, which apps it lists, and how
 * an app's store page is reached. OpenDrawer builds the scroll entry and the tray in code under an
 * inactive holder and wires their private fields. It registers both at the resource paths they are
 * loaded from, and only then asks the drawer for its controller. The store-page test runs a real
 * flow starting at the boutique. In it, TapAppAndAnswerGate taps an app, answers the age gate
 * through AnswerAgeGate, and returns the URL that was opened, if any.
 */
using System.Collections.Generic;
using System.IO;
using Landano.CrossPromo;
using TelraTia.AgeGates;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class CrossPromoTests
    {
        /// <summary>
        /// This save key holds the number of main-menu visits the tray has counted.
        /// </summary>
        private const string MAIN_MENU_VISITS_KEY = "TrayOpenFrequencyMainMenu";

        /// <summary>
        /// Prefabs are not written: builds the tray and its scroll entry as their prefabs hold
        /// them, under an inactive holder so nothing wakes, puts them where the game loads them
        /// from, then opens the drawer.
        /// </summary>
        private static CrossPromoController OpenDrawer()
        {
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            var prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);

            var entry = SceneContent.Part<ScrollDataItem>(prefabs, "CrossPromoScrollDataItem");
            var item = SceneContent.Part<CrossPromoItem>(entry.gameObject, "CrossPromoItem");
            var image = SceneContent.Part<MeshRenderer>(item.gameObject, "Image");
            // The image gets a real material because the download test later reads the icon back
            // with material.GetTexture.
            image.sharedMaterial = new Material(Shader.Find("Standard"));
            Engine.SetField(item, "m_Image", image);
            Engine.SetField(item, "m_Button", SceneContent.Part<UIButton>(item.gameObject, "Button"));
            entry.m_ToBeDisplayed = item.gameObject;
            // The entry is registered under the name the scroll list loads it by, before the tray
            // that uses it is made.
            Resources.Add("CrossPromoScrollDataItem", entry.gameObject);

            var tray = SceneContent.Part<CrossPromoController>(prefabs, "CrossPromoController");
            var scroll = SceneContent.Part<ScrollItemController>(tray.gameObject, "Scroll");
            scroll.m_InitialScrollData = SceneContent.Part<ScrollData>(scroll.gameObject, "ScrollData");
            Engine.SetField(tray, "m_ScrollItemController", scroll);
            Engine.SetField(tray, "m_Background", SceneContent.Part<MeshRenderer>(tray.gameObject, "Background"));
            Engine.SetField(tray, "m_Borders", new[] { SceneContent.Part<MeshRenderer>(tray.gameObject, "Border") });
            foreach (string field in new[] { "m_Panel", "m_TopPanel", "m_BottomPanel" })
            {
                Engine.SetField(tray, field, SceneContent.Part<UIPanel>(tray.gameObject, field));
            }
            foreach (string field in new[] { "m_Root", "m_TopScreenAnchor", "m_BottomScreenAnchor", "m_TopButtonAnchor", "m_BottomButtonAnchor", "m_HideButtonAnchor", "m_ShowButtonAnchor", "m_HideOffscreenAnchor" })
            {
                Engine.SetField(tray, field, SceneContent.Part<Transform>(tray.gameObject, field));
            }
            var trayButton = SceneContent.Part<UIButton>(tray.gameObject, "TrayButton");
            trayButton.gameObject.AddComponent<BoxCollider>();
            Engine.SetField(tray, "m_TrayButton", trayButton);
            Engine.SetField(tray, "m_TrayButtonSprite", SceneContent.Part<AtlasSprite>(trayButton.gameObject, "Sprite"));
            Engine.SetField(tray, "m_HideButton", SceneContent.Part<UIButton>(tray.gameObject, "HideButton"));
            Resources.Add("Prefabs/CrossPromoController", tray);

            // Both prefabs are registered before the controller is read from the drawer.
            return CrossPromoDrawer.Instance.Controller;
        }

        [Fact]
        public void TrayOpensOnEveryNthMainMenuVisit()
        {
            Engine.Reset();
            var tray = OpenDrawer();
            var panel = Engine.GetField<UIPanel>(tray, "m_Panel");
            var traySprite = Engine.GetField<AtlasSprite>(tray, "m_TrayButtonSprite");
            int frequency = CrossPromoDrawer.Instance.Configuration.TrayOpenFrequencyMainMenu;
            // This waits, with a limit of 5, until the tray has content.
            EngineLoop.RunUntil(() => tray.TrayHasContent, 5);
            Assert.True(tray.TrayHasContent);
            // A frequency above 1 ensures the loop sees both opening visits and closed ones.
            Assert.True(frequency > 1);

            for (int visit = 0; visit < 2 * frequency; visit++)
            {
                // The count is read before the enter trigger; the trigger then increments it.
                int count = SaveManager.Instance.Load(MAIN_MENU_VISITS_KEY, 0);
                tray.SceneTrigger(CrossPromoController.eSceneTrigger.MAIN_MENU_ENTER);

                // For example, with frequency 3 over six visits, stored counts 0 and 3 open the
                // tray and counts 1, 2, 4 and 5 leave it closed.
                bool opens = count % frequency == 0;
                Assert.Equal(opens, !panel.IsHidden);
                Assert.Equal(opens ? "MoreLandanoButton_LaunchScreen_OpenedState" : "MoreLandanoButton_LaunchScreen_ClosedState", traySprite.CurrentSprite);
                Assert.Equal(count + 1, SaveManager.Instance.Load(MAIN_MENU_VISITS_KEY, 0));

                tray.SceneTrigger(CrossPromoController.eSceneTrigger.MAIN_MENU_LEAVE);
                // Leaving the main menu always hides the panel, whether or not it opened.
                Assert.True(panel.IsHidden);
            }
        }

        /// <summary>
        /// The shipped configuration has one app with local art and one whose art is downloaded
        /// from the persistent data folder.
        /// </summary>
        [Fact]
        public void AnAppJoinsTheTrayOnlyOnceItsIconDownloads()
        {
            Engine.Reset();
            string folder = Path.Combine(Engine.DataPath, "CrossPromo", "PromoAppB");
            // The app's download folder is deleted so that PromoAppB starts with no icon.
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            var tray = OpenDrawer();
            var scrollData = Engine.GetField<ScrollItemController>(tray, "m_ScrollItemController").m_InitialScrollData;
            EngineLoop.Frame();
            EngineLoop.Frame();

            Assert.True(tray.TrayHasContent);
            Assert.Equal(new[] { "PromoAppA" }, scrollData.ComponentList.ConvertAll(i => i.ItemId));
            // With no icon on disk, the download fails and the app is left out of the tray.
            Assert.Equal(eDownloadResult.FAILED, CrossPromoImageDownloader.GetImageDataForApp("PromoAppB/icon.png").Result);

            Directory.CreateDirectory(folder);
            // A 16 by 16 PNG is written where the downloader looks, and then the configuration is
            // reloaded to retry.
            File.WriteAllBytes(Path.Combine(folder, "icon.png"), new Texture2D(16, 16).EncodeToPNG());
            CrossPromoDrawer.Instance.Configuration.Load();
            EngineLoop.Frame();
            EngineLoop.Frame();

            var listed = scrollData.ComponentList.ConvertAll(i => i.ItemId);
            // The list is sorted with an ordinal comparison because the order in which apps join
            // is not checked.
            listed.Sort(string.CompareOrdinal);
            Assert.Equal(new[] { "PromoAppA", "PromoAppB" }, listed);
            var appB = scrollData.ComponentList.Find(i => i.ItemId == "PromoAppB");
            var icon = appB.GetComponentInChildren<CrossPromoItem>().GetComponentInChildren<MeshRenderer>().material.GetTexture("_MainTex");
            Assert.Equal(CrossPromoImageDownloader.GetImageDataForApp("PromoAppB/icon.png").Image, icon);
            // The texture shown is the downloader's image, and its width equals the x of the
            // button resolution.
            Assert.Equal((int)CrossPromoItem.GetButtonResolution().x, icon.width);
        }
    
        /// <summary>
        /// Taps the app's tray icon, then answers the age gate it opens: the right code, a wrong
        /// one, or the close button.
        /// </summary>
        private static string TapAppAndAnswerGate(CrossPromoItem app, bool isRight, bool isCancelled)
        {
            // Opening a null URL resets LastOpenedUrl, so a tap that opens nothing returns null.
            Application.OpenURL(null);
            Engine.GetField<UIButton>(app, "m_Button").OnTouchUp();
            AnswerAgeGate(isRight, isCancelled);
            // The flow is back on the boutique whether the gate was passed, failed or closed.
            Assert.Equal("BOUTIQUE", FlowManager.Instance.CurrentView.Key);
            return Application.LastOpenedUrl;
        }

        /// <summary>
        /// Answers the age gate that opens: the right code, a wrong one, or the close button.
        /// </summary>
        internal static void AnswerAgeGate(bool isRight, bool isCancelled)
        {
            var flow = FlowManager.Instance;
            // Running until idle lets the gate view become current before it is cast.
            Engine.RunUntilIdle();
            var gate = (AgeGateChallengeView)flow.CurrentView;
            Assert.Equal("AGE_GATE", gate.Key);
            if (isCancelled)
            {
                Engine.GetField<UIButton>(gate, "m_CloseButton").OnTouchUp();
            }
            // A cancelled gate gets no answers; otherwise each digit of the gate's code is pressed
            // in order.
            foreach (int answer in isCancelled ? new List<int>() : Engine.GetField<List<int>>(gate, "m_Code"))
            {
                var answers = Engine.GetField<Transform>(gate, "m_AnswerAnchor");
                // A wrong answer presses the next child and wraps with a modulo: with 4 children,
                // answer 3 becomes child 0.
                answers.GetChild(isRight ? answer : (answer + 1) % answers.childCount).GetComponent<UIButton>().OnTouchUp();
            }
            Engine.RunUntilIdle();
        }

        [Fact]
        public void AnAppsStorePageOpensOnlyPastTheAgeGate()
        {
            Engine.Reset();
            LocalizationManager.Instance.InitWithSavedLanguage();
            var tray = OpenDrawer();
            EngineLoop.Frame();
            var app = Engine.GetField<ScrollItemController>(tray, "m_ScrollItemController").m_InitialScrollData.ComponentList
                .Find(i => i.ItemId == "PromoAppA").GetComponentInChildren<CrossPromoItem>();
            // The scene-loaded handler is hooked for the flow run and unhooked in the finally
            // block.
            SceneManager.sceneLoaded += Scenes.PutViewInScene;
            try
            {
                FlowManager.Instance.Initialize(FlowManager.DEFAULT_FLOW_RESOURCE_PATH, "BOUTIQUE");
                FlowManager.Instance.Launch();
                Engine.RunUntilIdle();

                // A wrong code and a closed gate both open nothing; only the right code opens the
                // store URL, which carries the boutique campaign tag.
                Assert.Null(TapAppAndAnswerGate(app, false, false));
                Assert.Null(TapAppAndAnswerGate(app, true, true));
                Assert.Equal("https://itunes.apple.com/app/apple-store/id100000001?pt=100000&ct=CrossPromoDrawer_Boutique", TapAppAndAnswerGate(app, true, false));
            }
            finally
            {
                SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            }
        }
    }
}
