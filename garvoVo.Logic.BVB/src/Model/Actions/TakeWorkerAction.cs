/*
 * Action holding a die index and a prior round description. Copying keeps DieIndex and leaves
 * PriorRoundDescription at its default.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class TakeWorkerAction : BVBActionBase
    {
        public TakeWorkerAction()
        {
            Type = ActionType.TakeWorker;
        }

        public TakeWorkerAction(TakeWorkerAction action)
        {
            Type = ActionType.TakeWorker;
            DieIndex = action.DieIndex;
        }

        public int DieIndex { get; set; }

        public ActiveRoundDescription PriorRoundDescription { get; set; }
    }
}
