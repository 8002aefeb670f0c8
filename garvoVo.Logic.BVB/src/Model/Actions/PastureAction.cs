/*
 * Defines seven action classes, each a data holder tagged with its own ActionType in both of its
 * constructors; BVBActionBase.CreateCopy relies on that tag to pick the copy constructor. The copy
 * constructors carry the choice fields. Properties named with Undo, undo or Prior are not copied,
 * and neither are AmountSold or TakeGoodsAction's AmountTransferred. Inherited lists start empty
 * in every copy.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class PastureAction : BVBActionBase
    {
        public PastureAction()
        {
            Type = ActionType.Pasture;
        }

        public AnimalType AnimalType { get; set; }

        public int RegionId { get; set; }

        public int gainedScore { get; set; }

        /// <summary>
        /// Copies all three of its own properties, including gainedScore, so a copy keeps the
        /// recorded score.
        /// </summary>
        public PastureAction(PastureAction action)
        {
            AnimalType = action.AnimalType;
            RegionId = action.RegionId;
            gainedScore = action.gainedScore;
            this.Type = ActionType.Pasture;
        }
    }

	[Serializable]
	public class SellGoodsFreelyAction : BVBActionBase
	{
		public SellGoodsFreelyAction()
		{
            Type = ActionType.SellGoodsFreely;
		}

		/// <summary>
		/// AmountSold is not copied and stays 0; UndoRoundDescription stays at its default.
		/// </summary>
		public SellGoodsFreelyAction(SellGoodsFreelyAction action)
		{
            Type = ActionType.SellGoodsFreely;
			BuildingField = action.BuildingField;
			GoodsStorageIndex = action.GoodsStorageIndex;
			GoodType = action.GoodType;
		}

		public int BuildingField { get; set; }

		public int GoodsStorageIndex { get; set; }

		/// <summary>
		/// Only used for Transport Boat Fields
		/// </summary>
		public int GoodType { get; set; }

		/// <summary>
		/// Only used for Transport Boat Fields
		/// </summary>
		public int AmountSold { get; set; }

        public ActiveRoundDescription UndoRoundDescription { get; set; }
	}

	[Serializable]
	public class TakeTileFreelyAction : BVBActionBase
	{
		public TakeTileFreelyAction()
		{
            Type = ActionType.TakeTileFreely;
		}

		public TakeTileFreelyAction(TakeTileFreelyAction action)
		{
            Type = ActionType.TakeTileFreely;
			// Builds a new list so the copy and the source can change independently; a null source
			// list stays null in the copy.
			if (action.Types != null) Types = new List<FieldColor>(action.Types);
			BuildingField = action.BuildingField;
			TileDepotIndex = action.TileDepotIndex;
			TileId = action.TileId;
			PlayerTileStorageIndex = action.PlayerTileStorageIndex;
			TileSlotIndex = action.TileSlotIndex;
		}

		public List<FieldColor> Types { get; set; }

		public int BuildingField { get; set; }

		public int TileDepotIndex { get; set; }

		public int TileId { get; set; }

		public int PlayerTileStorageIndex { get; set; }

		public int TileSlotIndex { get; set; }

		/// <summary>
		/// Neither this property nor PriorRoundDescription is set by the copy constructor above.
		/// </summary>
		public int PriorStorageContent { get; set; }

		public ActiveRoundDescription PriorRoundDescription { get; set; }
	}

	[Serializable]
	public class PlaceTileFreelyAction : BVBActionBase
	{
		public PlaceTileFreelyAction()
		{
            Type = ActionType.PlaceTileFreely;
		}

		public PlaceTileFreelyAction(PlaceTileFreelyAction action)
		{
            Type = ActionType.PlaceTileFreely;
			BuildingField = action.BuildingField;
			PlayerTileStorageIndex = action.PlayerTileStorageIndex;
			TargetPosition = action.TargetPosition;
		}

		public int BuildingField { get; set; }

		public int PlayerTileStorageIndex { get; set; }

		public int TargetPosition { get; set; }

        public ActiveRoundDescription UndoRoundDescription { get; set; }
	}

	[Serializable]
	public class TakeGoodsAction : BVBActionBase
	{
		public TakeGoodsAction()
		{
            Type = ActionType.TakeGoods;
		}

		/// <summary>
		/// AmountTransferred is not copied and stays null; undoRoundDescription stays at its
		/// default.
		/// </summary>
		public TakeGoodsAction(TakeGoodsAction action)
		{
            Type = ActionType.TakeGoods;
			Limited = action.Limited;
			DepotIndex = action.DepotIndex;
			PreviousDepot = action.PreviousDepot;
		}

		public bool Limited { get; set; }

		public int DepotIndex { get; set; }

		public int PreviousDepot { get; set; }

		public int[] AmountTransferred { get; set; }

        public ActiveRoundDescription undoRoundDescription { get; set; }
	}

	[Serializable]
	public class SelectGoodsToIgnoreAction : BVBActionBase
	{
		public SelectGoodsToIgnoreAction()
		{
            Type = ActionType.SelectGoodsToIgnore;
		}

		public SelectGoodsToIgnoreAction(SelectGoodsToIgnoreAction action)
		{
			DepotIndex = action.DepotIndex;
			AmountToIgnore = action.AmountToIgnore;
			Limited = action.Limited;
			// Copies the array reference, not its elements, so the copy and the source share one
			// AmountTransferred array and a write through either is seen by both.
			AmountTransferred = action.AmountTransferred;
			Type = ActionType.SelectGoodsToIgnore;
		}

		public int DepotIndex { get; set; }

		public int AmountToIgnore { get; set; }

		public bool Limited { get; set; }

		public int[] AmountTransferred { get; set; }

        public ActiveRoundDescription undoRoundDescription { get; set; }
	}

	[Serializable]
	public class ThrowDieAction : BVBActionBase
	{
		public ThrowDieAction()
		{
            Type = ActionType.ThrowDie;
		}

		/// <summary>
		/// Copies PlayerId and DieAmount only. PriorDieAmount stays 0, PriorDieResults stays null
		/// and undoRoundDescription stays at its default.
		/// </summary>
		public ThrowDieAction(ThrowDieAction action)
		{
            Type = ActionType.ThrowDie;
            PlayerId = action.PlayerId;
			DieAmount = action.DieAmount;
		}

        public Guid PlayerId { get; set; }

		public int DieAmount { get; set; }

        public int PriorDieAmount { get; set; }

        public int[] PriorDieResults { get; set; }

        public ActiveRoundDescription undoRoundDescription { get; set; }
	}
}
