/*
 * Carries a request to sell goods: the player's Guid, a die index and a goods storage index.
 * RequestSellGoodsSignal holds the same two integers but is keyed by GameId instead of PlayerId.
 * Both constructors set MessageType to the full type name.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BVB.Messages.Messages
{
    [Serializable]
    public class RequestSellGoodsMessage : garvoVoMessageBase
    {
        /// <summary>
        /// Leaves both indices at 0, which cannot be told apart from an explicit index 0.
        /// </summary>
        public RequestSellGoodsMessage()
        {
            MessageType = typeof (RequestSellGoodsMessage).ToString();
        }

        public RequestSellGoodsMessage(Guid playerId, int dieIndex, int goodsStorageIndex)
        {
            MessageType = typeof(RequestSellGoodsMessage).ToString();
            PlayerId = playerId;
            DieIndex = dieIndex;
            GoodsStorageIndex = goodsStorageIndex;
        }

        public Guid PlayerId { get; set; }
        public int DieIndex { get; set; }
        public int GoodsStorageIndex { get; set; }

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
