/*
 * Serializable action record of type EndTurn that can carry an UndoPlayer Guid; both constructors
 * set Type to EndTurn.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class EndTurnAction : BVBActionBase
    {
        public EndTurnAction(EndTurnAction action)
        {
            Type=ActionType.EndTurn;
        }

        public Guid UndoPlayer { get; set; }

        public EndTurnAction()
        {
            Type=ActionType.EndTurn;
        }

    }
}
