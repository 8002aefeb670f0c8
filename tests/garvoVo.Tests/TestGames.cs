using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.BVB.AI;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Tests
{
    /// <summary>
    /// Matches as the game client creates and starts them, with players of fixed ids.
    /// </summary>
    internal static class TestGames
    {
        public static List<PlayerIdNamePic> Players(int count)
        {
            return Enumerable.Range(1, count)
                .Select(i => new PlayerIdNamePic { Id = new Guid(i, 0, 0, new byte[8]), Name = "Player " + i, ImageUrl = "pic" + i })
                .ToList();
        }

        public static Game Create(int players, SetupRule rule = SetupRule.BasicSetup, int seed = 7, GameType type = GameType.Casual)
        {
            return GameLogicController.CreateNewGame(type, Guid.NewGuid(), 5, Players(players), rule, seed);
        }

        public static Game Started(int players, SetupRule rule = SetupRule.BasicSetup, int seed = 7, GameType type = GameType.Casual)
        {
            Game game = Create(players, rule, seed, type);
            new GameLogicController().StartGame(game, new BVBDummyMessageManager());
            return game;
        }

        /// <summary>
        /// The first player awaited for input.
        /// </summary>
        public static Player Awaited(Game game)
        {
            return game.Players[game.AwaitingInputFromPlayers[0]];
        }

        /// <summary>
        /// The player uses both dice to take workers and ends the turn.
        /// </summary>
        public static void TakeWorkersAndEndTurn(Game game, Guid playerId)
        {
            var mm = new BVBDummyMessageManager();
            GameLogicController.RequestTakeWorker(game, playerId, mm, 0);
            GameLogicController.RequestTakeWorker(game, playerId, mm, 1);
            GameLogicController.RequestEndTurn(game, playerId, mm);
        }

        /// <summary>
        /// A message manager whose AI answers nothing, so a test decides which prompt is answered.
        /// </summary>
        public static AIMessageManager Unanswered(Game game)
        {
            return new AIMessageManager { game = game, Ai = new SilentAI(), Verbose = false };
        }
    }

    internal class SilentAI : IBVBAI
    {
        public void DoPlayerTurn(Game game, IBVBMessageManager messageManager, Guid playerId) { }
        public void DoEndTurn(Game game, IBVBMessageManager messageManager, Guid playerId) { }
        public void DoCastleBonusAction(Game game, IBVBMessageManager messageManager, Guid playerId) { }
        public void DoChooseMapPlaceCastle(Game game, IBVBMessageManager messageManager, Guid playerId, int optionalboardid) { }
        public void DoTakeTileFreely(Game game, IBVBMessageManager messageManager, Guid playerId, List<FieldColor> allowedColors) { }
        public void DoPlaceTileFreely(Game game, IBVBMessageManager messageManager, Guid playerId) { }
        public void DoSellGoodsFreely(Game game, IBVBMessageManager messageManager, Guid playerId) { }
        public void DoThrowDice(Game game, IBVBMessageManager messageManager, Guid playerId, int dieamount) { }
        public void DoTakeGoods(Game game, IBVBMessageManager messageManager, Guid playerId, bool limited, int previousdepot) { }
        public void DoSelectGoodsToIgnore(Game game, IBVBMessageManager messageManager, Guid playerId, int depotIndex, int amountToIgnore) { }
    }
}
