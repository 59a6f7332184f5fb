/*
 * Tests the debug menu, reached from a screen's DebugMenuButton, on the dress-up and boutique
 * screens. The setup comes from DressUpScreenTests and BoutiqueTests. OpenDebugMenu waits until
 * the menu is the current view and the flow is not busy, then returns its sub-menus. The tests
 * cover meeting the next hard requirement of a request, unlocking clothing locked by rank at zero
 * fame, and setting fame and level. They also complete a client's request from the client menu.
 */
using System.Collections.Generic;
using System.Linq;
using NorleRia;
using NorleRia.DebugMenu;
using NorleRia.Dressup;
using NorleRia.Dressup.Clothing;
using NorleRia.Dressup.Requests;
using NorleRia.FameSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DebugMenuTests
    {
        private static void Click(Component parent, string button)
        {
            // The button is looked up by its child name under the parent and clicked through its
            // onClick event.
            parent.transform.Find(button).GetComponent<Button>().onClick.Invoke();
        }

        /// <summary>
        /// Opens the debug menu through the current view's laid-out button; returns its sub-menus.
        /// </summary>
        private static List<DebugSubMenu> OpenDebugMenu()
        {
            var flow = FlowManager.Instance;
            Click(Object.FindObjectOfType<DebugMenuButton>(), "GoToDebugMenu");
            // This waits, with a limit of 300, until the flow shows DEBUG_MENU and is no longer
            // busy.
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "DEBUG_MENU" && !flow.IsBusy, 300);
            return Engine.GetField<List<DebugSubMenu>>(flow.CurrentView, "m_SubMenus");
        }

        /// <summary>
        /// A client's dress-up reached from the boutique, then the debug menu opened through the
        /// dress-up's own button; returns the menu's dress-up menu.
        /// </summary>
        private static DressUpMenu OpenDressUpMenuInADressUp()
        {
            DressUpScreenTests.OpenDressUp();
            var subMenus = OpenDebugMenu();
            // The scene-loaded handler is unhooked once the menu is open.
            SceneManager.sceneLoaded -= Scenes.PutViewInScene;
            return (DressUpMenu)subMenus.Find(x => x is DressUpMenu);
        }

        [Fact]
        public void InADressUpTheDressUpMenuPutsOnAPieceOfTheNextHardRequirement()
        {
            var menu = OpenDressUpMenuInADressUp();
            var progression = DressUpScreenTests.Context.Progression;
            // This is the first requirement of the request that is not met yet; the button below
            // must meet it.
            string next = progression.Request.RequestData.Requests.Find(x => !progression.IsHardRequirementMet(x));
            Assert.NotNull(next);

            Engine.GetField<Button>(menu, "m_CompleteNextButton").onClick.Invoke();

            Assert.True(progression.IsHardRequirementMet(next));
            // Meeting the requirement means the character wears an item whose main subtype is that
            // requirement.
            Assert.Contains(DressUpScreenTests.Context.Character.PartCache.CharacterClothing.Values, x => x.GetMainSubtype() == next);
        }

        [Fact]
        public void AtFameZeroUnlockFreeClothingOpensClothingLockedByRank()
        {
            var menu = OpenDressUpMenuInADressUp();
            Assert.Equal(0, FameManager.Instance.TotalFame);
            // At zero fame, toggling the unlock opens clothing that rank would otherwise lock.
            Click(menu, "ToggleUnlockClothing");
            Click(FlowManager.Instance.CurrentView, "Exit");
            Engine.RunUntilIdle();
            Assert.Equal("DRESS_UP", FlowManager.Instance.CurrentView.Key);

            // Single asserts that exactly one HAT shelf is shown.
            var shelf = DressUpScreenTests.ChooseCategory(eClothingCategory.HAT).Single();
            Assert.Contains(shelf.Items, x => x.ID == "HAT_003");
            // None of the shelf's locked marks stay visible.
            Assert.All(Engine.GetField<List<GameObject>>(shelf, "m_LockedMarks"), x => Assert.False(x.activeSelf));
            DressUpScreenTests.Tap(shelf, "HAT_003");
            Assert.Equal("HAT_003", DressUpScreenTests.Context.Character.PartCache.CharacterClothing[eClothingCategory.HAT].ID);
        }

        [Fact]
        public void TheDebugMenuSetsFameAndLevelAndCompletesAClientsRequest()
        {
            BoutiqueTests.StartWithNoClients(false);
            BoutiqueTests.OpenBoutique();
            var subMenus = OpenDebugMenu();

            var fame = (FameMenu)subMenus.Find(x => x is FameMenu);
            Engine.GetField<InputField>(fame, "m_FameInput").text = "150";
            Click(fame, "SetFame");
            Assert.Equal(150, FameManager.Instance.TotalFame);
            // Setting fame directly leaves no payoff pending.
            Assert.False(FameManager.Instance.HasPayoff);
            Engine.GetField<InputField>(fame, "m_LevelInput").text = "2";
            Click(fame, "SetLevel");
            Assert.Equal(2, FameManager.Instance.CurrentRank.RankNumber);
            // Setting level 2 raises total fame to 400, so the level sets fame as well.
            Assert.Equal(400, FameManager.Instance.TotalFame);

            // The first client debug entry matches the first active request by generation number.
            var client = Engine.GetField<List<ClientDebug>>(subMenus.Find(x => x is ClientMenu), "m_ClientDebugs")[0];
            var request = RequestManager.Instance.GetActiveRequests()[0];
            Assert.Equal(request.RequestData.GenerationNb, client.GenerationNb);
            Engine.GetField<Button>(client, "m_CompleteButton").onClick.Invoke();
            Assert.Equal(1, RequestManager.Instance.TotalCompleted);
            Assert.DoesNotContain(request, RequestManager.Instance.GetActiveRequests());
            // Completing the request from the debug menu counts it, removes it from the active
            // requests, and marks the first client done.
            Assert.True(ProgressManager.Instance.HasCompletedFirstClient);
        }
    }
}
