/*
 * Serializable signal holding a game id and one integer, matching the single value
 * RequestCompleteInteger forwards.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;


namespace garvoVo.Logic.BVB.Messages.Signals
{
    [Serializable]
    public class RequestCompleteIntegerSignal : garvoVoBaseSignal<RequestCompleteIntegerSignal>
    {
        /// <summary>
        /// Integer stays 0 until it is set.
        /// </summary>
        public RequestCompleteIntegerSignal()
        {

        }

        public RequestCompleteIntegerSignal(Guid gameId, int integer)
        {
            GameId = gameId;
            Integer = integer;
        }

        public int Integer { get; set; }

    }
}
