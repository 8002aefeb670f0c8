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
    /// Seats under AI control are played by the AI that InitializeAI makes.
    /// </summary>
    public abstract class ServerMessageManagerBase : IMessageManagerBase
    {
        private readonly List<Action> prompts = new List<Action>();
        private int applying;
        private bool answering;

        public IBaseGameBase Game { get; set; }

        public Guid[] ReceiverIds { get; set; }

        /// <summary>
        /// Creates the AI that plays the seats under AI control.
        /// </summary>
        protected abstract void InitializeAI();

        /// <summary>
        /// Stamps the message with the game's id and a new MessageID and adds it to GameSteps.
        /// The AI answers to the prompts that the move raised follow it, so the stream keeps the
        /// order in which moves were made.
        /// </summary>
        public void SendMessage(garvoVoMessageBase message)
        {
            message.GameId = Game.Id;
            message.MessageID = Guid.NewGuid();
            if (Game.GameSteps == null)
                Game.GameSteps = new List<garvoVoMessageBase>();
            Game.GameSteps.Add(message);
            if (applying == 0)
                AnswerPrompts();
        }

        /// <summary>
        /// Applies a move and sends its message.
        /// </summary>
        public void ApplyAndSend(Action apply, garvoVoMessageBase message)
        {
            applying++;
            try
            {
                apply();
            }
            finally
            {
                applying--;
            }
            SendMessage(message);
        }

        /// <summary>
        /// An AI seat is asked to decide once the move that raised the prompt is sent, or once
        /// the match's start is through.
        /// </summary>
        protected void Prompt(Action answer)
        {
            prompts.Add(answer);
        }

        public void AnswerPrompts()
        {
            if (answering)
                return;
            answering = true;
            try
            {
                while (prompts.Count > 0)
                {
                    var answer = prompts[0];
                    prompts.RemoveAt(0);
                    answer();
                }
            }
            finally
            {
                answering = false;
            }
        }
    }
}
