/*
 * Serializable signal that carries only a game id and has no properties of its own.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BVB.Messages.Signals
{
    [Serializable]
    public class RequestEndTurnSignal : garvoVoBaseSignal<RequestEndTurnSignal>
    {
        public RequestEndTurnSignal()
        {

        }

        public RequestEndTurnSignal(Guid gameId)
        {
            GameId = gameId;
        }
    }
}
