/*
 * Exercises FlowManager on flow data: loading a flow XML, then driving the launched game flow
 * through actions, popups and dialogs. Every test but the load test starts through LaunchGameFlow.
 * That helper resets the engine, initialises localisation, hooks Scenes.PutViewInScene onto scene
 * loading and launches the flow on BOUTIQUE. Each test's finally block unhooks that handler again.
 * Engine.RunUntilIdle follows each action so that the transition finishes before the assertions
 * read the current view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class FlowManagerTests
    {
        [Fact]
        public void LoadBuildsViewsFromTheirBaseAndKeepsTheFirstDuplicate()
        {
            Engine.Reset();
            var data = FlowManager.Load("XML/TestFlow");

            // Only HOME and CHILD are expected as keys, in that order, so a view key repeated in
            // the data must not add a third entry.
            Assert.Equal(new[] { "HOME", "CHILD" }, data.views.Keys);
            // CLOSE is looked up among the flow-level actions, and it has no target view.
            Assert.Null(data.flowActions["CLOSE"].View);
            var child = data.views["CHILD"];
            Assert.Equal("ChildView", child.Name);
            Assert.Equal("CLOSE", child.DefaultAction);
            // The parameter comes back as the integer 4, not as text, so parameter values are
            // expected to keep their type.
            Assert.Equal(4, child.Parameters["LEVEL"]);
            Assert.Equal("Home", child.Parameters["TITLE"]);
            Assert.True(child.GetAction("GO_TO_CHILD").Popup);
            Assert.Equal("HOME", child.GetAction("GO_TO_HOME").View);
            Assert.Equal("HomeView", data.views["HOME"].Name);
        }

        private static FlowManager LaunchGameFlow()
        {
            Engine.Reset();
            LocalizationManager.Instance.InitWithSavedLanguage();
            // Each view scene that loads gets its view through this handler. Adding it again
            // without removing it would subscribe it twice, so every caller removes it in a
            // finally block.
            SceneManager.sceneLoaded += Scenes.PutViewInScene;
            var flow = FlowManager.Instance;
            flow.Initialize(FlowManager.DEFAULT_FLOW_RESOURCE_PATH, "BOUTIQUE");
            flow.Launch();
            // Runs until the launch transition ends, so CurrentView is already BOUTIQUE when the
            // helper returns.
            Engine.RunUntilIdle();
            return flow;
        }

        /// <summary>
        /// The dress-up opens with a client's request, as the client popup's play button gives it.
        /// </summary>
        private static Dictionary<string, object> ClientRequestParameters()
        {
            // Takes the first active request, so RequestManager must hold at least one or the
            // index throws.
            return new Dictionary<string, object> { { "CLIENT_REQUEST", NorleRia.Dressup.Requests.RequestManager.Instance.GetActiveRequests()[0] } };
        }

        [Fact]
        public void ActionsPushOpenPopupsAndCloseBack()
        {
            var flow = LaunchGameFlow();
            try
            {
                Assert.Equal("BOUTIQUE", flow.CurrentView.Key);

                // The dress-up replaces the boutique rather than stacking on it. BOUTIQUE leaves
                // the stack and its scene unloads, and only LastActiveViewKey still records it.
                Assert.True(flow.TriggerAction("GO_TO_DRESS_UP", ClientRequestParameters()));
                Engine.RunUntilIdle();
                Assert.Equal("DRESS_UP", flow.CurrentView.Key);
                Assert.False(flow.IsViewOnTheStack("BOUTIQUE"));
                Assert.False(SceneManager.GetSceneByName("BoutiqueView").isLoaded);
                Assert.Equal("BOUTIQUE", flow.LastActiveViewKey);

                bool closed = false;
                // The dialog takes its message and a close callback under these parameter keys.
                // The callback sets closed, so the test can see that it ran.
                var parameters = new Dictionary<string, object>
                {
                    { NorleRiaDialogPopup.MESSAGE_PARAMETER, "Hello" },
                    { NorleRiaDialogPopup.CLOSE_ACTION_PARAMTER, (Action)(() => closed = true) },
                };
                // A popup is pushed on top. DRESS_UP stays on the stack in FOCUS_LOST, and the
                // popup sits at z -4, in front of it.
                Assert.True(flow.TriggerAction("GO_TO_NORLERIA_DIALOG_PROMPT", parameters));
                Engine.RunUntilIdle();
                var popup = (NorleRiaDialogPopup)flow.CurrentView;
                var dressUp = FindView("DressUpView");
                Assert.True(flow.IsViewOnTheStack("DRESS_UP"));
                Assert.Equal(View.eStateId.FOCUS_LOST, dressUp.State);
                Assert.Equal(-4f, popup.transform.localPosition.z);
                Assert.Equal("Hello", Engine.GetField<LocalizedText>(popup, "m_MessageText").Value);
                // No title parameter was given, so the title text object is expected to be
                // inactive.
                Assert.False(Engine.GetField<LocalizedText>(popup, "m_TitleText").gameObject.activeSelf);

                // One press of confirm is expected to run the close callback and pop the popup.
                // DRESS_UP is then back to OPENED and the popup scene is unloaded.
                Engine.GetField<UIButton>(popup, "m_ConfirmButton").OnTouchUp();
                Engine.RunUntilIdle();
                Assert.True(closed);
                Assert.Equal("DRESS_UP", flow.CurrentView.Key);
                Assert.Equal(View.eStateId.OPENED, dressUp.State);
                Assert.False(SceneManager.GetSceneByName("NorleRiaDialogPopup").isLoaded);
            }
            finally
            {
                SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            }
        }

        [Fact]
        public void ActionsArrivingWhileBusyAreQueuedOnlyWhenMarkedSo()
        {
            var flow = LaunchGameFlow();
            try
            {
                Assert.True(flow.TriggerAction("GO_TO_DRESS_UP", ClientRequestParameters()));
                // TriggerAction returns while the transition is still running. From here on,
                // IsBusy holds and the return value says nothing about acceptance.
                Assert.True(flow.IsBusy);
                // Both calls below return false, yet the prompt still ends on top while the debug
                // menu never appears. A false return while busy can therefore still mean the
                // action was queued.
                Assert.False(flow.TriggerAction("GO_TO_DEBUG_MENU"));
                Assert.False(flow.TriggerAction("GO_TO_NORLERIA_DIALOG_PROMPT"));
                // A second identical request also returns false. The assertions check only that
                // the prompt ends on top, not how many copies ran.
                Assert.False(flow.TriggerAction("GO_TO_NORLERIA_DIALOG_PROMPT"));

                // Two idle runs are used, so that an action started after the first transition
                // ends also finishes.
                Engine.RunUntilIdle();
                Engine.RunUntilIdle();

                Assert.Equal("NORLERIA_DIALOG_PROMPT", flow.CurrentView.Key);
                Assert.True(flow.IsViewOnTheStack("DRESS_UP"));
                Assert.False(flow.IsViewOnTheStack("DEBUG_MENU"));
            }
            finally
            {
                SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            }
        }

        [Fact]
        public void ADialogsButtonAnswersOnceAndClosesThatDialogAlone()
        {
            var flow = LaunchGameFlow();
            try
            {
                // The no-wifi popup opens as NORLERIA_DIALOG_PROMPT, and its confirm leads back to
                // BOUTIQUE.
                flow.ShowNoWifiPopup();
                Engine.RunUntilIdle();
                Assert.Equal("NORLERIA_DIALOG_PROMPT", flow.CurrentView.Key);
                Engine.GetField<UIButton>(flow.CurrentView, "m_ConfirmButton").OnTouchUp();
                Engine.RunUntilIdle();
                Assert.Equal("BOUTIQUE", flow.CurrentView.Key);

                int confirmed = 0;
                // A yes/no box with a null first callback. Only the confirm callback is counted.
                flow.ShowYesNoMessageBox("Sure?", null, () => confirmed++);
                Engine.RunUntilIdle();
                Engine.GetField<UIButton>(flow.CurrentView, "m_ConfirmButton").OnTouchUp();
                Engine.RunUntilIdle();
                // After one press, the count is 1 and BOUTIQUE is current again: the button
                // answered once and closed just this dialog.
                Assert.Equal(1, confirmed);
                Assert.Equal("BOUTIQUE", flow.CurrentView.Key);
            }
            finally
            {
                SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            }
        }

        /// <summary>
        /// Returns the first live View whose GameObject has this name, or null when none matches.
        /// </summary>
        private static View FindView(string name)
        {
            foreach (var view in UnityEngine.Object.FindObjectsOfType<View>())
            {
                if (view.name == name)
                {
                    return view;
                }
            }
            return null;
        }
    }
}
