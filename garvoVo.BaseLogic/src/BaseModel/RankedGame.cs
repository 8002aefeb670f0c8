/*
 * Time modes and rating systems, both serializable; Linear and Elo are marked obsolete.
 */
using System;
using garvoVo.BaseLogic.LeagueSystem;
using garvoVo.BaseLogic.Social;

namespace garvoVo.BaseLogic.BaseModel
{
    [Serializable]
    public enum RankedGameTimeMode
    {
        [Obsolete]Linear, ChessClock
    }

    [Serializable]
    public enum RatingSystem
    {
        Glicko,
        [Obsolete]Elo
    }
}
