/*
 * Serializable action record for buying a tile, holding the tile id, storage and depot indices,
 * slot and prior storage content; both constructors set Type to BuyTile.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class BuyTileAction : BVBActionBase
    {
        /// <summary>
        /// Copies all five data properties; they are ints, so the copy shares nothing with the
        /// source.
        /// </summary>
        public BuyTileAction(BuyTileAction action)
        {
            Type=ActionType.BuyTile;
            TileId = action.TileId;
            PlayerTileStorageIndex = action.PlayerTileStorageIndex;
            TileDepotIndex = action.TileDepotIndex;
            TileSlot = action.TileSlot;
            PriorStorageContent = action.PriorStorageContent;
        }

        public int TileId { get; set; }

        public int PlayerTileStorageIndex { get; set; }

        public int TileDepotIndex { get; set; }

        public int TileSlot { get; set; }

        public int PriorStorageContent { get; set; }

        public BuyTileAction()
        {
            Type=ActionType.BuyTile;
        }

    }
}
