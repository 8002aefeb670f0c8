/*
 * Action holding a die index, a goods storage index and worker and goods figures. The copy
 * constructor carries DieIndex, GoodsStorageIndex and GoodType. WorkersUsed, AmountSold,
 * UndoDieValue and UndoRoundDescription are not copied, whereas PlaceTileAction's copy does keep
 * WorkersUsed.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
	[Serializable]
	public class SellGoodsAction : BVBActionBase
	{
		public SellGoodsAction()
		{
            Type = ActionType.SellGoods;
		}

		public SellGoodsAction(SellGoodsAction action)
		{
            Type = ActionType.SellGoods;
			DieIndex = action.DieIndex;
			GoodsStorageIndex = action.GoodsStorageIndex;
			GoodType = action.GoodType;
		}

        public int DieIndex { get; set; }

        public int UndoDieValue { get; set; }

        public int GoodsStorageIndex { get; set; }

		public int WorkersUsed { get; set; }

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
}
