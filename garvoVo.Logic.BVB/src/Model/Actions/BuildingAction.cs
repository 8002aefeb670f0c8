/*
 * Serializable action record for a building move; both constructors set Type to Building, and the
 * copy constructor also copies BuildingType and BuildingField from the given action.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class BuildingAction : BVBActionBase
    {
        public BuildingAction(BuildingAction action)
        {
            Type=ActionType.Building;
            BuildingType = action.BuildingType;
            BuildingField = action.BuildingField; 
        }

        public BuildingType BuildingType { get; set; }

        public int BuildingField { get; set; }

        public BuildingAction()
        {
            Type=ActionType.Building;
        }
    }
}
