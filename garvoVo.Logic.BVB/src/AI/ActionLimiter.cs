/*
 * Holds two indices, tookDepot and tookStorageIndex, both -1 after construction; ValueCopy
 * overwrites them field by field from another limiter.
 */
using System;
using garvoVo.BaseLogic.AI;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;

namespace garvoVo.Logic.BVB.AI
{
    public class ActionLimiter
    {
        public int tookDepot;
        public int tookStorageIndex;

        public ActionLimiter()
        {
            tookDepot = tookStorageIndex = -1;
        }

        public void ValueCopy(ActionLimiter other)
        {
            tookDepot = other.tookDepot;
            tookStorageIndex = other.tookStorageIndex;
        }

        public void Update(Game game, AIActionHolder move, Guid playerId)
        {
        }
    }
}
