/*
 * Carries a tile-taking request: the player's Guid plus five integers for the die, the tile depot,
 * the tile id, the player's tile storage and the slot. RequestTakeTileSignal holds the same five
 * integers with GameId in place of PlayerId. MessageType is set to the full type name in both
 * constructors.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BVB.Messages.Messages
{
    [Serializable]
    public class RequestTakeTileMessage : garvoVoMessageBase
    {
        public RequestTakeTileMessage()
        {
            MessageType = typeof (RequestTakeTileMessage).ToString();
        }

        /// <summary>
        /// Takes five int parameters in a row, so the compiler cannot catch swapped arguments, for
        /// example tileDepotIndex passed where tileId belongs.
        /// </summary>
        public RequestTakeTileMessage(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
        {
            MessageType = typeof(RequestTakeTileMessage).ToString();
            PlayerId = playerId;
            DieIndex = dieIndex;
            TileDepotIndex = tileDepotIndex;
            TileId = tileId;
            PlayerTileStorageIndex = playerTileStorageIndex;
            TileSlotIndex = tileSlotIndex;
        }

        public Guid PlayerId { get; set; }
        public int DieIndex { get; set; }
        public int TileDepotIndex { get; set; }
        public int TileId { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TileSlotIndex { get; set; }

        #region garvoVoMessageBase Interface implementation

        public sealed override string MessageType { get; set; }
        public sealed override Guid GameId { get; set; }
        public sealed override Guid MessageID { get; set; }
        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
