/*
 * Serializable action record for a castle move, holding the target BuildingField and an
 * UndoRoundDescription; both constructors set Type to Castle, and the copy constructor copies
 * BuildingField.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class CastleAction : BVBActionBase
    {
        public CastleAction(CastleAction action)
        {
            Type=ActionType.Castle;
            BuildingField = action.BuildingField;
        }

        public int BuildingField { get; set; }
        public ActiveRoundDescription UndoRoundDescription { get; set; }

        public CastleAction()
        {
            Type=ActionType.Castle;
        }
    }
}
