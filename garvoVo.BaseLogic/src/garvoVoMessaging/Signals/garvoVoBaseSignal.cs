using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    /// <summary>
    /// Base of the signals a player sends to the game server; T is the signal's own class.
    /// </summary>
    [Serializable]
    public abstract class garvoVoBaseSignal<T> : IddNetSignal where T : garvoVoBaseSignal<T>
    {
        public Guid GameId { get; set; }
    }
}
