/*
 * Per-player statistics: win and loss counts for regular and friendly matches, ELO scores, and
 * game records for trade goods, score and silverlings. Combine merges two records into a new one,
 * and the copy constructor uses ValueCopyBase for the eight shared fields before copying the three
 * game-specific ones.
 */
using System;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.BVB.Model
{
    [Serializable]
    public class Statistics : IGameStatistics
    {
        public int PlayedMatches { get; set; }

        public int WonMatches { get; set; }

        public int LostMatches { get; set; }

        public int PlayedFriendlyMatches { get; set; }

        public int WonFriendlyMatches { get; set; }

        public int LostFriendlyMatches { get; set; }

        public int HighestELOScore { get; set; }

        public int CurrentELOScore { get; set; }

        /// <summary>
        /// Copies only the eight match and ELO counters; MaxTradeGoodsSold, MaxScore and
        /// TotalSilverlings are left as they were.
        /// </summary>
        public void ValueCopyBase(Statistics copyFrom)
        {
            PlayedMatches = copyFrom.PlayedMatches;
            WonMatches = copyFrom.WonMatches;
            LostMatches = copyFrom.LostMatches;
            PlayedFriendlyMatches = copyFrom.PlayedFriendlyMatches;
            WonFriendlyMatches = copyFrom.WonFriendlyMatches;
            LostFriendlyMatches = copyFrom.LostFriendlyMatches;
            HighestELOScore = copyFrom.HighestELOScore;
            CurrentELOScore = copyFrom.CurrentELOScore;
        }

        public int MaxTradeGoodsSold { get; set; }

        public int MaxScore { get; set; }

        public int TotalSilverlings { get; set; }

        /// <summary>
        /// Does not read this instance; both arguments must be Statistics or the cast throws.
        /// Counts and TotalSilverlings are summed, highest and max values take the larger side, and
        /// CurrentELOScore comes from second, so argument order matters: first with MaxScore 150
        /// and 3 wins plus second with MaxScore 180 and 4 wins gives MaxScore 180 and 7 wins.
        /// </summary>
        public IGameStatistics Combine(IGameStatistics first, IGameStatistics second)
        {
            var firstOldbie = (Statistics) first;
            var secondOldbie = (Statistics) second;
            var newStat = new Statistics()
                {
                    CurrentELOScore = secondOldbie.CurrentELOScore,
                    HighestELOScore = firstOldbie.HighestELOScore > secondOldbie.HighestELOScore ? firstOldbie.HighestELOScore : secondOldbie.HighestELOScore,
                    LostMatches = firstOldbie.LostMatches + secondOldbie.LostMatches,
                    PlayedMatches = firstOldbie.PlayedMatches + secondOldbie.PlayedMatches,
                    WonMatches = firstOldbie.WonMatches + secondOldbie.WonMatches,
                    PlayedFriendlyMatches = firstOldbie.PlayedFriendlyMatches + secondOldbie.PlayedFriendlyMatches,
                    WonFriendlyMatches = firstOldbie.WonFriendlyMatches + secondOldbie.WonFriendlyMatches,
                    LostFriendlyMatches = firstOldbie.LostFriendlyMatches + secondOldbie.LostFriendlyMatches,
                    MaxTradeGoodsSold = firstOldbie.MaxTradeGoodsSold > secondOldbie.MaxTradeGoodsSold ? firstOldbie.MaxTradeGoodsSold : secondOldbie.MaxTradeGoodsSold,
                    MaxScore = firstOldbie.MaxScore > secondOldbie.MaxScore ? firstOldbie.MaxScore : secondOldbie.MaxScore,
                    TotalSilverlings = firstOldbie.TotalSilverlings + secondOldbie.TotalSilverlings
                };
            return newStat;
        }

        public Statistics()
        {

        }

        /// <summary>
        /// Produces an independent copy of all eleven properties.
        /// </summary>
        public Statistics(Statistics copyFrom)
        {
            ValueCopyBase(copyFrom);
            MaxTradeGoodsSold = copyFrom.MaxTradeGoodsSold;
            MaxScore = copyFrom.MaxScore;
            TotalSilverlings = copyFrom.TotalSilverlings;
        }
    }
}
