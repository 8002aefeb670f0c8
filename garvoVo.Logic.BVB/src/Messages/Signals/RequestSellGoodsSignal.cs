/*
 * Carries a sell-goods request as a signal typed on itself through
 * garvoVoBaseSignal<RequestSellGoodsSignal>. It is keyed by game rather than player and holds a
 * die index and a goods storage index.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BVB.Messages.Signals
{
    [Serializable]
    public class RequestSellGoodsSignal : garvoVoBaseSignal<RequestSellGoodsSignal>
    {
        public RequestSellGoodsSignal()
        {
        }

        public RequestSellGoodsSignal(Guid gameId, int dieIndex, int goodsStorageIndex)
        {
            GameId = gameId;
            DieIndex = dieIndex;
            GoodsStorageIndex = goodsStorageIndex;
        }

        public int DieIndex { get; set; }
        public int GoodsStorageIndex { get; set; }
    }
}
