/*
 * Asks to end the turn; beyond the base message fields, its only payload is the player's Guid.
 * Both constructors tag MessageType with the full class name.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BVB.Messages.Messages
{
    [Serializable]
    public class RequestEndTurnMessage : garvoVoMessageBase
    {
        public RequestEndTurnMessage()
        {
            MessageType = typeof (RequestEndTurnMessage).ToString();
        }

        public RequestEndTurnMessage(Guid playerId)
        {
            MessageType = typeof(RequestEndTurnMessage).ToString();
            PlayerId = playerId;
        }

        public Guid PlayerId { get; set; }
        #region garvoVoMessageBase Interface implementation

        /// <summary>
        /// GameId and MessageID are not assigned in this class and remain Guid.Empty unless set
        /// after construction.
        /// </summary>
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
