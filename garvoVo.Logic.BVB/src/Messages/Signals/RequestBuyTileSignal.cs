/*
 * Serializable signal carrying a game id and the four integer positions of a tile purchase. These
 * are the same values RequestBuyTile hands to the controller, except the player id, which this
 * signal does not hold.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BVB.Messages.Signals
{
    [Serializable]
    public class RequestBuyTileSignal : garvoVoBaseSignal<RequestBuyTileSignal>
    {
        /// <summary>
        /// Leaves every property at 0 so it can be filled in afterwards.
        /// </summary>
        public RequestBuyTileSignal()
        {

        }

        public RequestBuyTileSignal(Guid gameId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex)
        {
            GameId = gameId;
            TileId = tileId;
            PlayerTileStorageIndex = playerTileStorageIndex;
            TileStorageIndex = tileStorageIndex;
            TileSlotIndex = tileSlotIndex;
        }

        public int TileId { get; set; }

        public int PlayerTileStorageIndex { get; set; }

        public int TileStorageIndex { get; set; }

        public int TileSlotIndex { get; set; }
    }
}
