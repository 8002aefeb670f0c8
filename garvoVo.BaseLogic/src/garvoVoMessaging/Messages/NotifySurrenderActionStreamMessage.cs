/*
 * Carries the id of the surrendering player in SurrenderId rather than PlayerId. Both constructors
 * set MessageType to the class's full name, and GameId and MessageID stay unset until a sender
 * stamps them.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging.Messages
{
    /// <summary>
    /// Stream message naming the player who surrenders; a reload replays it.
    /// </summary>
    [Serializable]
    public class NotifySurrenderActionStreamMessage : garvoVoMessageBase
    {
        public NotifySurrenderActionStreamMessage()
        {
            MessageType = typeof(NotifySurrenderActionStreamMessage).ToString();
        }

        public NotifySurrenderActionStreamMessage(Guid surrenderId)
        {
            MessageType = typeof(NotifySurrenderActionStreamMessage).ToString();
            SurrenderId = surrenderId;
        }

        public Guid SurrenderId { get; set; }

        #region garvoVoMessageBase Interface implementation

        public sealed override string MessageType { get; set; }
        public sealed override Guid GameId { get; set; }
        public sealed override Guid MessageID { get; set; }
        public override string MessageAsText()
        {
            // The text form is the full type name, then " SurrenderId: " and the id.
            return MessageType + " SurrenderId: " + SurrenderId;
        }

        #endregion
    }
}
