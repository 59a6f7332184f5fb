/*
 * Checks that fame from completed requests moves FameManager through its ranks, and that a rank
 * reached but not paid off is kept across a restart. The test clears the saved fame and builds a
 * fresh singleton. It feeds that singleton two completions of 60 fame. It then resets the engine
 * and builds a second instance, which has to rebuild its state from what the first one saved.
 */
using System.Linq;
using NorleRia.FameSystem;
using Xunit;

namespace Game.Tests
{
    public class FameTests
    {
        [Fact]
        public void FameFromRequestsReachesRanksAndStaysAPendingPayoffAcrossARestart()
        {
            Engine.Reset();
            // Overwrites whatever fame an earlier test saved, so this run does not start on it.
            SaveManager.Instance.Save("Fame", string.Empty);
            var manager = Engine.NewSingleton<FameManager>();
            Assert.False(manager.HasPayoff);
            Assert.Equal(new[] { "WALL", "FLOOR", "MANNEQUIN" }, manager.GetAllRewards().Select(x => x.ID));

            // The first 60 fame already gives a payoff while the rank number is still 0. The
            // second 60 brings the total to 120, which is what reads as rank 1.
            manager.OnRequestCompleted(60);
            Assert.True(manager.HasPayoff);
            Assert.Equal(0, manager.CurrentRank.RankNumber);
            Assert.Equal("WALL", manager.NextPayoffReward.ID);

            manager.OnRequestCompleted(60);
            Assert.Equal(1, manager.CurrentRank.RankNumber);

            // The first rank is reached but not paid off: its reward is still the next payoff.
            Engine.Reset();
            // This instance is built after Engine.Reset, so it sees only what the first instance
            // saved. The 120 fame and the pending WALL payoff must therefore come from the save.
            var restarted = Engine.NewSingleton<FameManager>();
            Assert.Equal(120, restarted.TotalFame);
            Assert.Equal(1, restarted.CurrentRank.RankNumber);
            Assert.True(restarted.HasPayoff);
            Assert.Equal("WALL", restarted.NextPayoffReward.ID);
            Assert.False(restarted.IsRewardUnlocked("WALL"));
        }
    }
}
