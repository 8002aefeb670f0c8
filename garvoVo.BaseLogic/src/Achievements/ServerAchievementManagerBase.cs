using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.BaseLogic.Achievements
{
    /// <summary>
    /// Decides which achievements a player unlocks. The achievements service is the host's, so
    /// the unlocks are kept in Unlocks for the host to send on.
    /// </summary>
    public abstract class ServerAchievementManagerBase
    {
        public List<(Guid UserId, string Game, string Name, bool Flag)> Unlocks { get; } = new List<(Guid UserId, string Game, string Name, bool Flag)>();

        public abstract void CheckStatisticsAchievements(IGameStatistics statistics, Guid userid);

        public abstract void ExecuteEloQuentAchievement(Guid winnerid);

        protected void UnlockAchievement(Guid userId, string game, string name, bool flag)
        {
            Unlocks.Add((userId, game, name, flag));
        }
    }
}
