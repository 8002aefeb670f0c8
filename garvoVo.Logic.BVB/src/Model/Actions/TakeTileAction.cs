/*
 * Action holding die, depot, tile, storage and slot choices, a worker count and values named Undo
 * or Prior.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
	[Serializable]
	public class TakeTileAction : BVBActionBase
	{
		public TakeTileAction()
		{
            Type = ActionType.TakeTile;			
		}

		public int DieIndex { get; set; }

		public int UndoDieValue { get; set; }

		public int TileDepotIndex { get; set; }

		public int TileId { get; set; }

		public int PlayerTileStorageIndex { get; set; }

		public int TileSlotIndex { get; set; }

        public int WorkersUsed { get; set; }

		public int PriorStorageContent { get; set; }

		public ActiveRoundDescription PriorRoundDescription { get; set; }

		/// <summary>
		/// Copies the five choice fields and WorkersUsed. UndoDieValue and PriorStorageContent stay
		/// 0, and PriorRoundDescription stays at its default.
		/// </summary>
		public TakeTileAction(TakeTileAction action)
		{
            Type = ActionType.TakeTile;
			DieIndex = action.DieIndex;
			TileDepotIndex = action.TileDepotIndex;
			TileId = action.TileId;
			PlayerTileStorageIndex = action.PlayerTileStorageIndex;
			TileSlotIndex = action.TileSlotIndex;
            WorkersUsed = action.WorkersUsed;
		}
	}
}
