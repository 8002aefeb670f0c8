using System;

namespace garvoVo.BaseLogic.MatchMaking
{
    /// <summary>
    /// A player waiting in the match-making queue for a ranked match.
    /// </summary>
    [Serializable]
    public class MatchMakingQueueRequest
    {
        public PlayerIdNamePic Player { get; set; }
    }
}
