/*
 * Non-generic view of a game: identity, meta and network info, recorded turn and game steps, and
 * which players it awaits input or end of turn from.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.BaseModel
{
    public interface IBaseGameBase
    {
        MetaGameInfos MetaGameInfos { get; set; }
        NetworkGameInfos NetworkGameInfos { get; set; }

        Guid Id { get; set; }

        List<TurnStep> TurnSteps { get; set; }

        List<garvoVoMessageBase> GameSteps { get; set; }

        [Obsolete]
        Guid CurrentPlayer { get; set; }

        List<Guid> AwaitingInputFromPlayers { get; set; }

        List<Guid> AwaitingEndTurnFromPlayers { get; set; }

        /// <summary>
        /// Seating order of the players as their Guids.
        /// </summary>
        List<Guid> PlayerGuidsSorted { get; set; }

        [Obsolete]
        void StripGameForSending();

        [Obsolete()]
        List<TurnStep> GetAllTurnSteps();

        /// <summary>
        /// Exposes the players keyed by Guid through the non-generic player interface.
        /// </summary>
        Dictionary<Guid, IBasePlayerBase> BasePlayersDict();

        Guid TIdPre { get; set; }
        Guid TIdPost { get; set; }


        List<ActionBase> UndoActionsBase { get; set; }
        
    }

}
