/*
 * Carries the id of the player who ended the turn; EndTurnOnServer records one only after the end
 * of turn has been applied. Both constructors set MessageType to the class's full name.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging.Messages
{
    /// <summary>
    /// Stream message naming the player who ended the turn; a reload replays it.
    /// </summary>
    [Serializable]
    public class NotifyEndTurnMessage : garvoVoMessageBase
    {
        public NotifyEndTurnMessage()
        {
            MessageType = typeof(NotifyEndTurnMessage).ToString();
        }

        public NotifyEndTurnMessage(Guid playerId)
        {
            MessageType = typeof(NotifyEndTurnMessage).ToString();
            PlayerId = playerId;
        }

        public Guid PlayerId { get; set; }

        #region garvoVoMessageBase Interface implementation

        public sealed override string MessageType { get; set; }
        public sealed override Guid GameId { get; set; }
        public sealed override Guid MessageID { get; set; }
        public override string MessageAsText()
        {
            // The text form is the full type name, then " PlayerId: " and the id.
            return MessageType + " PlayerId: " + PlayerId;
        }

        #endregion
    }
}
