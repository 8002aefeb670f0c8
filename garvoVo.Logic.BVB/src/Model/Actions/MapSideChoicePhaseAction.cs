/*
 * Action whose copy constructor sets only Type, so UndoRandomSetMapIndex is 0 in a copy.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class MapSideChoicePhaseAction : BVBActionBase
    {
        public MapSideChoicePhaseAction()
        {
            Type = ActionType.MapSideChoicePhase;
        }

        public MapSideChoicePhaseAction(MapSideChoicePhaseAction action)
        {
            Type = ActionType.MapSideChoicePhase;
        }

        public int UndoRandomSetMapIndex { get; set; }

    }
}
