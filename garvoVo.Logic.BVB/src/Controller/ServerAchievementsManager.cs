/*
 * Grants this game's achievements from a player's statistics and from ELO results, each through
 * the base UnlockAchievement call under the "bvb" key.
 */
using System;
using garvoVo.BaseLogic.Achievements;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BVB.Model;


namespace garvoVo.Logic.BVB.Controller
{
    public class ServerAchievementsManager : ServerAchievementManagerBase, IBVBAchievementsManager
    {
        public override void CheckStatisticsAchievements(IGameStatistics statistics, Guid userid)
        {
            // The cast throws InvalidCastException if the statistics object is not this game's
            // Statistics type.
            var s = (Statistics)statistics;
            // Noob is requested on every check, before any threshold is tested.
            UnlockNoob(userid);
            // WonMatches > 999 means 1000 wins qualify for Champion while 999 do not; the other
            // two tests include their bound, so MaxTradeGoodsSold of 10 or MaxScore of 200 already
            // qualify.
            if (s.WonMatches > 999)
            {
                UnlockChampion(userid);
            }
            if (s.MaxTradeGoodsSold >= 10)
            {
                UnlockMogul(userid);
            }
            if (s.MaxScore >= 200)
            {
                UnlockDucDeBourgogne(userid);
            }
        }

        public override void ExecuteEloQuentAchievement(Guid winnerid)
        {
            UnlockDavidGoliath(winnerid);
        }

        public void UnlockNoob(Guid userid)
        {
            UnlockAchievement(userid, "bvb", "Noob", true);
        }

        public void UnlockDavidGoliath(Guid userid)
        {
            UnlockAchievement(userid, "bvb", "DavidGoliath", true);
        }

        public void UnlockChampion(Guid userid)
        {
            UnlockAchievement(userid, "bvb", "Champion", true);
        }

        public void UnlockMogul(Guid userid)
        {
            UnlockAchievement(userid, "bvb", "Mogul", true);
        }

        public void UnlockDucDeBourgogne(Guid userid)
        {
            UnlockAchievement(userid, "bvb", "DucDeBourgogne", true);
        }

    }
}
