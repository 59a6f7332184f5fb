/*
 * Covers the legal-requirements step at start-up: whether the legal prompt shows, how its confirm
 * leads on, and two of its UI parts. StartOnLegalStep resets the engine and initialises
 * localisation and the legal initializer. It can also clear that initializer's static
 * configuration by reflection. It then launches the flow on LEGAL and returns the view key the
 * flow settles on. The popup test calls it several times with different saved values and
 * Application.version.
 */
using System.Collections;
using System.Reflection;
using Landano.LegalRequirements.Popup;
using Landano.LegalRequirements.Popup.UI;
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Views.Dialogs;
using TelraTia.Initialization.Modules;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class LegalTests
    {
        /// <summary>
        /// Counts the displays the flow finishes.
        /// </summary>
        private class DisplayCounter : IObserver
        {
            /// <summary>
            /// Raised by one on every notification, which the test counts as one finished display.
            /// </summary>
            public int Count;

            public void OnNotify(ISubject subject, object args)
            {
                Count++;
            }
        }

        /// <summary>
        /// Starts the flow on the legal step, as the game does, and returns the key of the view
        /// that is up once the flow settles. Unconfigured, the popup's configuration is missing.
        /// </summary>
        private static string StartOnLegalStep(bool configured = true)
        {
            Engine.Reset();
            LocalizationManager.Instance.InitWithSavedLanguage();
            // Initialize fills the static m_Configuration before the flow launches. The
            // unconfigured case clears that field only after it has been set.
            ScriptableObject.CreateInstance<LegalRequirementsInitializer>().Initialize();
            if (!configured)
            {
                // Nulls the private static field by reflection to give the missing-configuration
                // case. The target is null because the field is static.
                typeof(LegalRequirementsInitializer).GetField("m_Configuration", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            SceneManager.sceneLoaded += Scenes.PutViewInScene;
            try
            {
                var flow = FlowManager.Instance;
                flow.Initialize(FlowManager.DEFAULT_FLOW_RESOURCE_PATH, "LEGAL");
                flow.Launch();
                // Waits up to 50 steps for a view to be up. One more frame and a second wait then
                // give a step that moves on by itself time to reach its next view.
                EngineLoop.RunUntil(() => !flow.IsBusy && flow.CurrentView != null, 50);
                EngineLoop.Frame();
                EngineLoop.RunUntil(() => !flow.IsBusy, 50);
                return flow.CurrentView.Key;
            }
            finally
            {
                // Removing the handler on return keeps repeated calls from stacking subscriptions.
                SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            }
        }

        [Fact]
        public void PopupShowsForANewVersionOrMessageUntilConfirmed()
        {
            Engine.Reset();
            // Overwrites both recorded keys, so the first start has no shown version or config key
            // on record.
            SaveManager.Instance.Save("LastShownAppVersion", string.Empty);
            SaveManager.Instance.Save("LastShownConfigKey", string.Empty);
            Application.Quit();
            Application.version = "1.0.0";

            Assert.Equal("LEGAL_PROMPT", StartOnLegalStep());
            var prompt = (DialogPromptView)FlowManager.Instance.CurrentView;
            // The prompt is expected to hold two entries under its link anchor.
            Assert.Equal(2, Engine.GetField<Transform>(prompt, "m_LinkAnchor").childCount);
            var confirm = Engine.GetField<UIButton>(prompt, "m_ConfirmButton");
            // Registered only after the prompt is up, so only the display that finishes on confirm
            // is counted.
            var displays = new DisplayCounter();
            FlowManager.Instance.RegisterObserver(displays);
            // StartOnLegalStep removed its handler on return, so it is added again for the scene
            // the confirm loads.
            SceneManager.sceneLoaded += Scenes.PutViewInScene;
            confirm.OnTouchUp();
            EngineLoop.RunUntil(() => !FlowManager.Instance.IsBusy, 50);
            EngineLoop.Frame();
            EngineLoop.RunUntil(() => !FlowManager.Instance.IsBusy, 50);
            SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            Assert.Equal("BOUTIQUE", FlowManager.Instance.CurrentView.Key);
            Assert.Equal(1, displays.Count);
            // Confirming records the current version under LastShownAppVersion.
            Assert.Equal("1.0.0", SaveManager.Instance.Load("LastShownAppVersion", string.Empty));
            Application.Quit();

            // With the version and config key unchanged since the confirm, the flow goes straight
            // to BOUTIQUE.
            Assert.Equal("BOUTIQUE", StartOnLegalStep());

            Application.version = "1.1.0";
            // A new version brings the prompt back.
            Assert.Equal("LEGAL_PROMPT", StartOnLegalStep());

            Application.version = "1.0.0";
            // Back on the recorded version but with a different saved config key, the prompt shows
            // again. Either change is enough to show it.
            SaveManager.Instance.Save("LastShownConfigKey", "OLD_LEGAL_MSG");
            Application.Quit();
            Assert.Equal("LEGAL_PROMPT", StartOnLegalStep());
        }

        [Fact]
        public void StartWithoutAPopupConfigurationMovesOn()
        {
            // With the configuration nulled, the LEGAL step is expected to move on to BOUTIQUE
            // rather than stay.
            Assert.Equal("BOUTIQUE", StartOnLegalStep(false));
        }

        [Fact]
        public void PortraitScalerKeepsTheWidth()
        {
            Engine.Reset();
            var go = new GameObject("Panel");
            // Components are added while the object is inactive, so their Awake runs on
            // SetActive(true) with the size already set to 300 by 400.
            go.SetActive(false);
            go.AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 400f);
            go.AddComponent<AspectRatioHeightScaler>();
            go.SetActive(true);

            // The scaler may change the height, but the width must stay 300.
            Assert.Equal(300f, ((RectTransform)go.transform).sizeDelta.x);
        }

        [Fact]
        public void LinkShowsItsTextAndOpensItsUrl()
        {
            Engine.Reset();
            LocalizationManager.Instance.InitWithSavedLanguage();
            var go = new GameObject("Link");
            // Kept inactive until the fields are wired, so the components start up with their
            // references already in place.
            go.SetActive(false);
            var button = go.AddComponent<UIButton>();
            var effect = go.AddComponent<OpenLinkButtonEffect>();
            var label = go.AddComponent<BUIText>();
            Engine.SetField(effect, "m_Text", label);
            var link = go.AddComponent<LegalLink>();
            Engine.SetField(link, "m_Text", label);
            Engine.SetField(link, "m_ButtonEffect", effect);
            go.SetActive(true);

            // The item's Text is a localisation key shown as the label. The URL is expected to
            // reach Application.LastOpenedUrl unchanged.
            link.Setup(new LegalPopupConfiguration.PopupItem(new Hashtable { { "Text", "LEGAL_PRIVACY_POLICY" }, { "URL", "file:///privacy.html" } }));
            // Touch down alone is expected to open the link, with no touch up.
            button.OnTouchDown();

            Assert.Equal("Privacy Policy", label.text);
            Assert.Equal("file:///privacy.html", Application.LastOpenedUrl);
        }
    }
}
