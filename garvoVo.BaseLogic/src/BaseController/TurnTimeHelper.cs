using System;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.BaseLogic.BaseController
{
    /// <summary>
    /// Keeps MetaGameInfos.PlayerDueTimes, the time by which each player must act.
    /// </summary>
    public static class TurnTimeHelper
    {
        /// <summary>
        /// Gives the player a whole turn's time again, counted from now.
        /// </summary>
        public static void SetPlayerTimeQuota(IBaseGameBase game, Guid playerId)
        {
            SetPlayerDueTime(game, playerId);
        }

        /// <summary>
        /// The awaited player must act within one TimeForTurn from now.
        /// </summary>
        public static void SetPlayerDueTime(IBaseGameBase game, Guid playerId)
        {
            game.MetaGameInfos.PlayerDueTimes[playerId] = DateTime.UtcNow + game.MetaGameInfos.TimeForTurn;
        }
    }
}
