/*
 * Signal form of a tile-taking request, typed on itself through the generic base. It holds the
 * game's Guid and the same five integers as RequestTakeTileMessage.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BVB.Messages.Signals
{
    [Serializable]
    public class RequestTakeTileSignal : garvoVoBaseSignal<RequestTakeTileSignal>
    {
        public RequestTakeTileSignal()
        {
        }

        /// <summary>
        /// GameId is inherited from the base signal; this constructor sets it along with the five
        /// integers, while the parameterless constructor leaves them all at their defaults.
        /// </summary>
        public RequestTakeTileSignal(Guid gameId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
        {
            GameId = gameId;
            DieIndex = dieIndex;
            TileDepotIndex = tileDepotIndex;
            TileId = tileId;
            PlayerTileStorageIndex = playerTileStorageIndex;
            TileSlotIndex = tileSlotIndex;
        }

        public int DieIndex { get; set; }
        public int TileDepotIndex { get; set; }
        public int TileId { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TileSlotIndex { get; set; }
    }
}
