/*
 * Carries a player's Guid and one integer as a serializable request. Each constructor sets
 * MessageType to the full type name, so the tag always names this class.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BVB.Messages.Messages
{
    [Serializable]
    public class RequestCompleteIntegerMessage : garvoVoMessageBase
    {
        /// <summary>
        /// Leaves PlayerId as Guid.Empty and Integer as 0 until a caller assigns them, so an unset
        /// value cannot be told apart from an explicit 0.
        /// </summary>
        public RequestCompleteIntegerMessage()
        {
            MessageType = typeof (RequestCompleteIntegerMessage).ToString();
        }

        public RequestCompleteIntegerMessage(Guid playerId, int integer)
        {
            MessageType = typeof (RequestCompleteIntegerMessage).ToString();
            PlayerId = playerId;
            Integer = integer;
        }

        public Guid PlayerId { get; set; }
        public int Integer { get; set; }

        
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
