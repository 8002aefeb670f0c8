/*
 * Signal form of a take-worker request: the game's Guid, set on the inherited GameId, and one die
 * index. The parameterless constructor leaves both at their defaults.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BVB.Messages.Signals
{
    [Serializable]
    public class RequestTakeWorkerSignal : garvoVoBaseSignal<RequestTakeWorkerSignal>
    {
        public RequestTakeWorkerSignal()
        {
        }

        public RequestTakeWorkerSignal(Guid gameId, int dieIndex)
        {
            GameId = gameId;
            DieIndex = dieIndex;
        }

        public int DieIndex { get; set; }
    }
}
