using System.Collections.Generic;
using NorleRia;
using NorleRia.DebugMenu;
using NorleRia.Dressup.Requests;
using NorleRia.FameSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class DebugMenuTests
    {
        private static void Click(Component parent, string button)
        {
            parent.transform.Find(button).GetComponent<Button>().onClick.Invoke();
        }

        [Fact]
        public void TheDebugMenuSetsFameAndLevelAndCompletesAClientsRequest()
        {
            BoutiqueTests.StartWithNoClients(false);
            BoutiqueTests.OpenBoutique();
            var flow = FlowManager.Instance;
            Click(Object.FindObjectOfType<DebugMenuButton>(), "GoToDebugMenu");
            EngineLoop.RunUntil(() => flow.CurrentView != null && flow.CurrentView.Key == "DEBUG_MENU" && !flow.IsBusy, 300);
            var subMenus = Engine.GetField<List<DebugSubMenu>>(flow.CurrentView, "m_SubMenus");

            var fame = (FameMenu)subMenus.Find(x => x is FameMenu);
            Engine.GetField<InputField>(fame, "m_FameInput").text = "150";
            Click(fame, "SetFame");
            Assert.Equal(150, FameManager.Instance.TotalFame);
            Assert.False(FameManager.Instance.HasPayoff);
            Engine.GetField<InputField>(fame, "m_LevelInput").text = "2";
            Click(fame, "SetLevel");
            Assert.Equal(2, FameManager.Instance.CurrentRank.RankNumber);
            Assert.Equal(400, FameManager.Instance.TotalFame);

            var client = Engine.GetField<List<ClientDebug>>(subMenus.Find(x => x is ClientMenu), "m_ClientDebugs")[0];
            var request = RequestManager.Instance.GetActiveRequests()[0];
            Assert.Equal(request.RequestData.GenerationNb, client.GenerationNb);
            Engine.GetField<Button>(client, "m_CompleteButton").onClick.Invoke();
            Assert.Equal(1, RequestManager.Instance.TotalCompleted);
            Assert.DoesNotContain(request, RequestManager.Instance.GetActiveRequests());
            Assert.True(ProgressManager.Instance.HasCompletedFirstClient);
        }
    }
}
