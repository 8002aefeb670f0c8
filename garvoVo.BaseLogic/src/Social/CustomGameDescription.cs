using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;

namespace garvoVo.BaseLogic.Social
{
    /// <summary>
    /// A match as a lobby describes it; the players are in seating order.
    /// </summary>
    [Serializable]
    public class CustomGameDescription
    {
        public GameType GameType { get; set; }

        public Guid GameId { get; set; }

        public int TurnTimeInMinutes { get; set; }

        public List<PlayerIdNamePic> SortedPlayerNamePairs { get; set; }

        public IAdditionalGameData AdditionalGameData { get; set; }
    }
}
