/*
 * Carries the id of the player whose seat the AI takes over. Each constructor sets MessageType to
 * the class's full name, and GameId and MessageID keep their defaults until a sender stamps them.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging.Messages
{
    /// <summary>
    /// Stream message naming the player whose seat the AI takes over; a reload replays it.
    /// </summary>
    [Serializable]
    public class NotifyAiTakeOverMessage : garvoVoMessageBase
    {
        public NotifyAiTakeOverMessage()
        {
            // typeof(...).ToString() gives the namespace-qualified name,
            // garvoVo.BaseLogic.garvoVoMessaging.Messages.NotifyAiTakeOverMessage.
            MessageType = typeof(NotifyAiTakeOverMessage).ToString();
        }

        public NotifyAiTakeOverMessage(Guid playerId)
        {
            MessageType = typeof(NotifyAiTakeOverMessage).ToString();
            PlayerId = playerId;
        }

        public Guid PlayerId { get; set; }

        #region garvoVoMessageBase Interface implementation

        public sealed override string MessageType { get; set; }
        public sealed override Guid GameId { get; set; }
        public sealed override Guid MessageID { get; set; }
        public override string MessageAsText()
        {
            return MessageType + " PlayerId: " + PlayerId;
        }

        #endregion
    }
}
