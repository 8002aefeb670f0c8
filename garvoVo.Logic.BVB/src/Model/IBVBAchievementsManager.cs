/*
 * Unlocks named achievements; each method takes the Guid of the user the achievement is unlocked
 * for.
 */
using System;

namespace garvoVo.Logic.BVB.Model
{
    public interface IBVBAchievementsManager
    {
        void UnlockNoob(Guid userid);
        void UnlockDavidGoliath(Guid userid);
        void UnlockChampion(Guid userid);
        void UnlockMogul(Guid userid);
        void UnlockDucDeBourgogne(Guid userid);
    }
}
