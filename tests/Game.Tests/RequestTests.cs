/*
 * Checks how RequestManager fills its active requests and what it keeps across a restart.
 * StartWithNoRequests resets the engine, overwrites the saved requests and sets whether the first
 * client is done. Each test then builds a fresh RequestManager singleton and reads its active
 * requests. The restart test resets the engine again, so the second manager must rebuild its state
 * from what the first saved.
 */
using System.Linq;
using NorleRia;
using NorleRia.Dressup.Requests;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RequestTests
    {
        private static void StartWithNoRequests(bool hasCompletedFirstClient)
        {
            Engine.Reset();
            SaveManager.Instance.Save("Requests", string.Empty);
            // When true, the client tied to an FTUX step is expected to be left out, as the second
            // test shows.
            ProgressManager.Instance.HasCompletedFirstClient = hasCompletedFirstClient;
        }

        private static string[] ClientIds(System.Collections.Generic.IList<ClientRequest> requests)
        {
            return requests.Select(x => x.RequestData.ClientId).ToArray();
        }

        [Fact]
        public void RequestsAreGeneratedInTurnForDistinctClientsTheTutorialClientFirst()
        {
            StartWithNoRequests(false);

            var requests = Engine.NewSingleton<RequestManager>().GetActiveRequests();

            Assert.Equal(new[] { "CLIENT_01", "CLIENT_02", "CLIENT_03" }, ClientIds(requests));
            // GenerationNb counts generated requests from 0, one per request in order.
            Assert.Equal(new[] { 0, 1, 2 }, requests.Select(x => x.RequestData.GenerationNb));
            Assert.Equal(RequestData.eFTUXState.BASICS, requests[0].RequestData.AssociatedFTUX);
            Assert.Equal(new[] { "BLOUSE", "JEANS" }, requests[1].RequestData.Requests);
        }

        [Fact]
        public void WhenNoClientIsFreeFewerRequestsAreActive()
        {
            StartWithNoRequests(true);
            // Replaces the request resource with two clients, the first tied to an FTUX step. With
            // the first client done, only CLIENT_02 is left, so one request is active although the
            // maximum is 3.
            Resources.Add("Requests/Requests", new TextAsset("{ \"m_MaxActiveRequests\": 3, \"m_Requests\": [ { \"m_ClientId\": \"CLIENT_01\", \"m_AssociatedFTUX\": 1 }, { \"m_ClientId\": \"CLIENT_02\" } ] }"));

            var manager = Engine.NewSingleton<RequestManager>();

            Assert.Equal(new[] { "CLIENT_02" }, ClientIds(manager.GetActiveRequests()));
            // A second call returns the same single request, so reading the list does not generate
            // more.
            Assert.Equal(new[] { "CLIENT_02" }, ClientIds(manager.GetActiveRequests()));
        }

        [Fact]
        public void ACompletedRequestIsKeptAndTheActiveOnesReturnWithTheirAnchorsAfterARestart()
        {
            StartWithNoRequests(false);
            var manager = Engine.NewSingleton<RequestManager>();
            var requests = manager.GetActiveRequests();
            var first = requests[0];
            // Sets an anchor on the second request, to check that it survives the restart.
            requests[1].AnchorName = "ClientAnchor_2";

            var completed = manager.OnRequestCompleted(first, 130, out bool isCompleted);
            Assert.True(isCompleted);
            Assert.Equal(130, completed.RewardedLikes);
            // Completing the same request again returns null and sets isCompleted to false.
            Assert.Null(manager.OnRequestCompleted(first, 130, out isCompleted));
            Assert.False(isCompleted);

            // The restart reads the save file: the tutorial client does not come back.
            Engine.Reset();
            var restarted = Engine.NewSingleton<RequestManager>();
            var active = restarted.GetActiveRequests();
            Assert.Equal(1, restarted.TotalCompleted);
            Assert.True(ProgressManager.Instance.HasCompletedFirstClient);
            // CLIENT_01 is gone and the two remaining clients keep their order. CLIENT_04 refills
            // the list to three, with GenerationNb 3 because 0 to 2 were already used.
            Assert.Equal(new[] { "CLIENT_02", "CLIENT_03", "CLIENT_04" }, ClientIds(active));
            Assert.Equal("ClientAnchor_2", active[0].AnchorName);
            Assert.Equal(3, active[2].RequestData.GenerationNb);
        }
    }
}
