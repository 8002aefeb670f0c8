/*
 * Signal contract whose only member is the game's Guid.
 */
using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Signals
{
    public interface IddNetSignal
    {
        Guid GameId { get; set; }
    }
}
