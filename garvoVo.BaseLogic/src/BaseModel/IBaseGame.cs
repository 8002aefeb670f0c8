/*
 * Adds typed access to IBaseGameBase: the game's own type as PreviousState, players keyed by Guid,
 * and a Copy flag.
 */
using System.Collections.Generic;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.BaseModel {

    public interface IBaseGame<T, Q, R> : IBaseGameBase
        where T : IBaseGame<T, Q, R> 
        where Q : IBasePlayer<Q, R>
        where R : IGameStatistics {

        T PreviousState { get; set; }
        Dictionary<System.Guid, Q> Players { get; set; }
        bool Copy { get; set; }
    }

}
