using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// What a match's hosts need beside the game state: its type, the time a player has for a
    /// turn, when it started and ended, when each awaited player must act, and the final ranks.
    /// </summary>
    [Serializable]
    public class MetaGameInfos
    {
        public GameType GameType { get; set; }

        public TimeSpan TimeForTurn { get; set; }

        public DateTime GameStartDate { get; set; }

        public bool GameEnded { get; set; }

        /// <summary>
        /// The time by which each player must act; kept by TurnTimeHelper.
        /// </summary>
        public Dictionary<Guid, DateTime> PlayerDueTimes { get; set; }

        /// <summary>
        /// Rank of each player once the match has ended; the lowest score has rank 0.
        /// </summary>
        public Dictionary<Guid, int> PlayerIdRankDictionary { get; set; }

        public MetaGameInfos()
        {
        }

        /// <summary>
        /// The dictionaries are new, so the copy and the source can change separately.
        /// </summary>
        public MetaGameInfos(MetaGameInfos copyFrom)
        {
            GameType = copyFrom.GameType;
            TimeForTurn = copyFrom.TimeForTurn;
            GameStartDate = copyFrom.GameStartDate;
            GameEnded = copyFrom.GameEnded;
            if (copyFrom.PlayerDueTimes != null)
                PlayerDueTimes = new Dictionary<Guid, DateTime>(copyFrom.PlayerDueTimes);
            if (copyFrom.PlayerIdRankDictionary != null)
                PlayerIdRankDictionary = new Dictionary<Guid, int>(copyFrom.PlayerIdRankDictionary);
        }
    }
}
