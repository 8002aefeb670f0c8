/*
 * Runs an action's preconditions in order through EvaluatePrecondition, stopping at the first one
 * that fails.
 */
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;
using garvoVo.Logic.BVB.Model.Preconditions;

namespace garvoVo.Logic.BVB.Controller
{
    public class PreconditionController
    {
        /// <summary>
        /// An action with no preconditions passes; otherwise the first false result returns false
        /// without evaluating the rest.
        /// </summary>
        public static bool CheckAllPreconditions(BVBActionBase action, Game game, Player player, bool justchecking)
        {
            foreach (var precondition in action.Preconditions)
            {
                var ret = EvaluatePrecondition(precondition, game, player, justchecking);
                if (!ret)
                    return false;
            }
            return true;
        }
        public static bool EvaluatePrecondition(PreconditionBase precondition, Game game, Player activePlayer, bool justchecking)
        {
            throw new System.Exception("Unknown Precondition:" + precondition.Type);
        }
    }
}
