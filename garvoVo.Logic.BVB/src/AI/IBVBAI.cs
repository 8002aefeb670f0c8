/*
 * Declares what a computer player implements, one method per decision stage. Each method gets the
 * game, a message manager to send its chosen request through, and the acting player's id. The
 * extra parameters match what the matching stage generator in BaseBVBAI reads.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.AI;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Logic.BVB.AI
{
    public interface IBVBAI : IBaseAi
    {
        void DoPlayerTurn(Game game, IBVBMessageManager messageManager, Guid playerId);
        void DoEndTurn(Game game, IBVBMessageManager messageManager, Guid playerId);
        void DoCastleBonusAction(Game game, IBVBMessageManager messageManager, Guid playerId);
        void DoChooseMapPlaceCastle(Game game, IBVBMessageManager messageManager, Guid playerId, int optionalboardid);
        void DoTakeTileFreely(Game game, IBVBMessageManager messageManager, Guid playerId, List<FieldColor> allowedColors);
        void DoPlaceTileFreely(Game game, IBVBMessageManager messageManager, Guid playerId);
        void DoSellGoodsFreely(Game game, IBVBMessageManager messageManager, Guid playerId);
        void DoThrowDice(Game game, IBVBMessageManager messageManager, Guid playerId, int dieamount);
        /// <summary>
        /// previousdepot is the depot from which the limited take-goods rule measures neighbours.
        /// </summary>
        void DoTakeGoods(Game game, IBVBMessageManager messageManager, Guid playerId, bool limited, int previousdepot);
        void DoSelectGoodsToIgnore(Game game, IBVBMessageManager messageManager, Guid playerId, int depotIndex, int amountToIgnore);
    }
}
