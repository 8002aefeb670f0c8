/*
 * Carries a player's request to buy a tile as a serializable message: the player's Guid plus the
 * tile id and three storage and slot indices. Both constructors set MessageType to the full type
 * name, "garvoVo.Logic.BVB.Messages.Messages.RequestBuyTileMessage", so the tag matches the
 * runtime class whichever constructor is used.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BVB.Messages.Messages
{
    [Serializable]
    public class RequestBuyTileMessage : garvoVoMessageBase
    {
        public RequestBuyTileMessage()
        {
            MessageType = typeof (RequestBuyTileMessage).ToString();
        }

        public RequestBuyTileMessage(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex)
        {
            MessageType = typeof(RequestBuyTileMessage).ToString();
            PlayerId = playerId;
            TileId = tileId;
            PlayerTileStorageIndex = playerTileStorageIndex;
            TileStorageIndex = tileStorageIndex;
            TileSlotIndex = tileSlotIndex;
        }

        public Guid PlayerId { get; set; }
        public int TileId { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TileStorageIndex { get; set; }
        public int TileSlotIndex { get; set; }

        #region garvoVoMessageBase Interface implementation

        /// <summary>
        /// Sealed, so a subclass cannot replace the type tag; neither constructor assigns GameId or
        /// MessageID, which stay Guid.Empty until a caller sets them.
        /// </summary>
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
