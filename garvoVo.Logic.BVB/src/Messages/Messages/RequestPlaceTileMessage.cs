/*
 * Carries a tile placement request: the player's Guid with a die index, a player tile storage
 * index and a target field id. Both constructors set MessageType to the full type name of this
 * class.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BVB.Messages.Messages
{
    [Serializable]
    public class RequestPlaceTileMessage : garvoVoMessageBase
    {
        public RequestPlaceTileMessage()
        {
            MessageType = typeof (RequestPlaceTileMessage).ToString();
        }

        /// <summary>
        /// Arguments are stored as given with no range check, so a negative or out-of-range index
        /// reaches the receiver unchanged.
        /// </summary>
        public RequestPlaceTileMessage(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
        {
            MessageType = typeof(RequestPlaceTileMessage).ToString();
            PlayerId = playerId;
            DieIndex = dieIndex;
            PlayerTileStorageIndex = playerTileStorageIndex;
            TargetFieldId = targetFieldId;
        }

        public Guid PlayerId { get; set; }
        public int DieIndex { get; set; }
        public int PlayerTileStorageIndex { get; set; }
        public int TargetFieldId { get; set; }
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
