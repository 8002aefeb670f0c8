/*
 * Plays as a computer player that chooses by chance. Each decision method asks BaseBVBAI for every
 * candidate action that fits the current game state and the method's extra parameters. It picks
 * one with the game's own random generator and hands it, with the player id, to
 * BaseBVBAI.CallActualAction to be sent through the message manager. The class keeps no state, so
 * the order of calls is set only by the caller.
 */
using System;
using garvoVo.Logic.BVB.Model;
using System.Collections.Generic;
using garvoVo.BaseLogic.AI;

namespace garvoVo.Logic.BVB.AI
{
    public class RandomAI : IBVBAI
    {

        #region IBVBAI Members

        public void DoCastleBonusAction(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            // A new ActionLimiter is created on every call, so nothing is carried over from
            // earlier decisions.
            List<AIActionHolder> actions = BaseBVBAI.GetAllCastleBonusActionActions(playerId, game, new ActionLimiter());

            // Next(actions.Count) gives an index from 0 to Count-1, so with 3 actions each is
            // chosen with chance 1/3. An empty list leaves no valid index, and the indexer throws.
            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
            
        }

        public void DoChooseMapPlaceCastle(Game game, IBVBMessageManager messageManager, Guid playerId, int optionalboardid)
        {
            List<AIActionHolder> actions = BaseBVBAI.GetAllChooseMapPlaceCastleActions(playerId, optionalboardid, game);

            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
        }

        public void DoEndTurn(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            List<AIActionHolder> actions = BaseBVBAI.GetAllEndTurnActions(playerId, game);

            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
        }

        public void DoPlaceTileFreely(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            List<AIActionHolder> actions = BaseBVBAI.GetAllPlaceTileFreelyActions(playerId, game);

            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
        }

        public void DoPlayerTurn(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            // Draws use game.RandGenerator, not a private generator, so every choice advances the
            // same generator state as the game's other random events.
            List<AIActionHolder> actions = BaseBVBAI.GetAllPlayerTurnActions(playerId, game, new ActionLimiter());
            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
        }

        public void DoSelectGoodsToIgnore(Game game, IBVBMessageManager messageManager, Guid playerId, int depotIndex, int amountToIgnore)
        {
            // The depot index and the amount to ignore are only passed on; the candidate list
            // depends on them.
            List<AIActionHolder> actions = BaseBVBAI.GetAllSelectGoodsToIgnoreActions(playerId, depotIndex, amountToIgnore, game);

            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
        }

        public void DoSellGoodsFreely(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            List<AIActionHolder> actions = BaseBVBAI.GetAllSellGoodsFreelyActions(playerId, game);

            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
        }

        public void DoTakeGoods(Game game, IBVBMessageManager messageManager, Guid playerId, bool limited, int previousdepot)
        {
            // The limited flag and the previous depot are given to the generator of candidates
            // without any check here.
            List<AIActionHolder> actions = BaseBVBAI.GetAllTakeGoodsActions(playerId, limited, previousdepot, game);

            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
        }

        public void DoTakeTileFreely(Game game, IBVBMessageManager messageManager, Guid playerId, List<FieldColor> allowedColors)
        {
            // Only the given colors are passed on to narrow the tiles that may be taken.
            List<AIActionHolder> actions = BaseBVBAI.GetAllTakeTileFreelyActions(playerId, allowedColors, game);
            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
        }

        public void DoThrowDice(Game game, IBVBMessageManager messageManager, Guid playerId, int dieamount)
        {
            // The number of dice shapes the candidates, and one of them is picked like any other.
            List<AIActionHolder> actions = BaseBVBAI.GetAllThrowDiceActions(playerId, dieamount, game);

            BaseBVBAI.CallActualAction(playerId, actions[game.RandGenerator.Next(actions.Count)], messageManager);
        }


        #endregion
    }
}
