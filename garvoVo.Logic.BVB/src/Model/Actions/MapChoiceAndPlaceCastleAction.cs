/*
 * Action holding a map flag and a castle field index. Its copy constructor sets Type and copies
 * both values, and the inherited lists start empty.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class MapChoiceAndPlaceCastleAction : BVBActionBase
    {
        public MapChoiceAndPlaceCastleAction()
        {
            Type = ActionType.MapChoiceAndPlaceCastle;
        }

        public MapChoiceAndPlaceCastleAction(MapChoiceAndPlaceCastleAction action)
        {
            Type = ActionType.MapChoiceAndPlaceCastle;
            SpecialMap = action.SpecialMap;
            CastleFieldIndex = action.CastleFieldIndex;
        }
        public bool SpecialMap { get; set; }

        public int CastleFieldIndex { get; set; }

    }
}
