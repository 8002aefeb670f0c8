using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging
{
    /// <summary>
    /// The game server's message manager of one match. What it sends goes into the game's
    /// GameSteps, the stream that the host delivers to ReceiverIds and that a reload replays.
    /// </summary>
    public abstract class ServerMessageManagerBase : IMessageManagerBase
    {
        public IBaseGameBase Game { get; set; }

        public Guid[] ReceiverIds { get; set; }

        /// <summary>
        /// Creates the AI that plays the seats under AI control.
        /// </summary>
        protected abstract void InitializeAI();

        /// <summary>
        /// Stamps the message with the game's id and a new MessageID and adds it to GameSteps.
        /// </summary>
        public virtual void SendMessage(garvoVoMessageBase message)
        {
            message.GameId = Game.Id;
            message.MessageID = Guid.NewGuid();
            if (Game.GameSteps == null)
                Game.GameSteps = new List<garvoVoMessageBase>();
            Game.GameSteps.Add(message);
        }
    }
}
