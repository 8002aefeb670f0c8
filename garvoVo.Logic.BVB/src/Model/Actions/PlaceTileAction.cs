/*
 * Action holding a die index, a player tile storage index, a target position and a worker count.
 * The copy constructor carries those four values, while UndoDieValue stays 0 and
 * UndoRoundDescription stays at its default in a copy.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
	[Serializable]
	public class PlaceTileAction : BVBActionBase
	{
		public PlaceTileAction()
		{
            Type = ActionType.PlaceTile;
		}

		public PlaceTileAction(PlaceTileAction action)
		{
            Type = ActionType.PlaceTile;
			DieIndex = action.DieIndex;
			PlayerTileStorageIndex = action.PlayerTileStorageIndex;
			TargetPosition = action.TargetPosition;
	        WorkersUsed = action.WorkersUsed;
		}
        public int DieIndex { get; set; }

        public int UndoDieValue { get; set; }

        public int PlayerTileStorageIndex { get; set; }

        public int TargetPosition { get; set; }

		public int WorkersUsed { get; set; }

        public ActiveRoundDescription UndoRoundDescription { get; set; }
	}
}
