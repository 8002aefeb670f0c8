using System;

namespace garvoVo.Logic.Base.garvoVoMessaging
{
    /// <summary>
    /// A message of a match's stream. MessageType names the concrete class, so a receiver knows
    /// what to read it as; GameId and MessageID are stamped by the sender.
    /// </summary>
    [Serializable]
    public abstract class garvoVoMessageBase
    {
        public abstract string MessageType { get; set; }
        public abstract Guid GameId { get; set; }
        public abstract Guid MessageID { get; set; }
        public abstract string MessageAsText();
    }
}
