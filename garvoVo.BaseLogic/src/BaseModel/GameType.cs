/*
 * Serializable list of the kinds of game a match can be, Ranked through Network.
 */
using System;
using garvoVo.BaseLogic.MatchMaking;

namespace garvoVo.BaseLogic.BaseModel {
    [Serializable]
    public enum GameType
    {
        Ranked,
        Casual,
        Local,
        Tutorial,
        Replay,
        League,
        Custom,
        AIOnly,
        Network
    }
}
