/*
 * Carries a player's Guid together with a list of integers as a serializable request. Both
 * constructors set MessageType to this class's full type name through Type.ToString, so a receiver
 * can read the message kind from the message itself.
 */
using System;
using System.Collections.Generic;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BVB.Messages.Messages
{
    [Serializable]
    public class RequestCompleteIntegerListMessage : garvoVoMessageBase
    {
        public RequestCompleteIntegerListMessage()
        {
            MessageType = typeof (RequestCompleteIntegerListMessage).ToString();
        }

        public RequestCompleteIntegerListMessage(Guid playerId, List<int> list)
        {
            MessageType = typeof (RequestCompleteIntegerListMessage).ToString();
            PlayerId = playerId;
            // Stores the reference passed in, not a copy, so later changes to the caller's list
            // show through this property. A null argument stays null, and the parameterless
            // constructor also leaves List null.
            List = list;
        }

        public Guid PlayerId { get; set; }
        public List<int> List { get; set; }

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
