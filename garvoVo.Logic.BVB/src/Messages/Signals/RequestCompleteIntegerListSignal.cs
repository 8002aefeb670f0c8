/*
 * Serializable signal holding a game id and a list of integers, the payload
 * RequestCompleteIntegerList forwards to the controller.
 */
using System.Collections.Generic;
using System;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BVB.Messages.Signals
{
    [Serializable]
    public class RequestCompleteIntegerListSignal : garvoVoBaseSignal<RequestCompleteIntegerListSignal>
    {
        public RequestCompleteIntegerListSignal()
        {

        }

        public RequestCompleteIntegerListSignal(Guid gameId, List<int> list)
        {
            GameId = gameId;
            // Keeps the caller's list reference, so later changes to that list show through the
            // signal.
            List = list;
        }

        public List<int> List { get; set; }
    }
}
