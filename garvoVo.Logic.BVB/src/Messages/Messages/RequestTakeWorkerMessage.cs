/*
 * Carries a request to take a worker: the player's Guid and one die index. RequestTakeWorkerSignal
 * holds the same index keyed by GameId. Both constructors set MessageType to the full type name.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BVB.Messages.Messages
{
    [Serializable]
    public class RequestTakeWorkerMessage : garvoVoMessageBase
    {
        /// <summary>
        /// Leaves PlayerId as Guid.Empty and DieIndex as 0 until assigned.
        /// </summary>
        public RequestTakeWorkerMessage()
        {
            MessageType = typeof (RequestTakeWorkerMessage).ToString();
        }

        public RequestTakeWorkerMessage(Guid playerId, int dieIndex)
        {
            MessageType = typeof(RequestTakeWorkerMessage).ToString();
            PlayerId = playerId;
            DieIndex = dieIndex;
        }

        public Guid PlayerId { get; set; }
        public int DieIndex { get; set; }

        #region garvoVoMessageBase Interface implementation

        public sealed override string MessageType { get; set; }
        public sealed override Guid GameId { get; set; }
        public sealed override Guid MessageID { get; set; }
        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
