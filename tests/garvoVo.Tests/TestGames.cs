/*
 * These helpers build and drive matches for the tests. They produce fixed-id player lists and
 * matches created and started with a dummy message manager. PlayHumanDecision plays one random
 * legal decision through the server controller: it maps the match's pending state to a BaseBVBAI
 * stage, asks for the legal moves in that stage, and turns the drawn move into the matching signal
 * or an end-of-turn call. SilentAI and Unanswered provide a message manager whose AI does nothing,
 * so a test chooses which prompt gets answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.BaseController.Backend;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.Logic.BVB.AI;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Messages.Signals;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;

namespace garvoVo.Tests
{
    /// <summary>
    /// Matches as the game client creates and starts them, with players of fixed ids.
    /// </summary>
    internal static class TestGames
    {
        public static List<PlayerIdNamePic> Players(int count)
        {
            // Player i gets a Guid whose first field is i and all other bytes zero. For example,
            // Players(2) gives 00000001-0000-0000-0000-000000000000 and
            // 00000002-0000-0000-0000-000000000000. Because Guid comparison looks at that first
            // field first, the ids sort in seat order.
            return Enumerable.Range(1, count)
                .Select(i => new PlayerIdNamePic { Id = new Guid(i, 0, 0, new byte[8]), Name = "Player " + i, ImageUrl = "pic" + i })
                .ToList();
        }

        public static Game Create(int players, SetupRule rule = SetupRule.BasicSetup, int seed = 7, GameType type = GameType.Casual)
        {
            // Only creates the match, with a fresh id; nothing is started.
            return GameLogicController.CreateNewGame(type, Guid.NewGuid(), 5, Players(players), rule, seed);
        }

        public static Game Started(int players, SetupRule rule = SetupRule.BasicSetup, int seed = 7, GameType type = GameType.Casual)
        {
            Game game = Create(players, rule, seed, type);
            // Messages from the start go to a dummy manager, so the match runs without a server.
            new GameLogicController().StartGame(game, new BVBDummyMessageManager());
            return game;
        }

        /// <summary>
        /// The first player awaited for input.
        /// </summary>
        public static Player Awaited(Game game)
        {
            // Assumes at least one player is awaited for input.
            return game.Players[game.AwaitingInputFromPlayers[0]];
        }

        /// <summary>
        /// The player uses both dice to take workers and ends the turn.
        /// </summary>
        public static void TakeWorkersAndEndTurn(Game game, Guid playerId)
        {
            // Each helper call gets its own dummy manager. Both dice must be used before
            // RequestEndTurn.
            var mm = new BVBDummyMessageManager();
            GameLogicController.RequestTakeWorker(game, playerId, mm, 0);
            GameLogicController.RequestTakeWorker(game, playerId, mm, 1);
            GameLogicController.RequestEndTurn(game, playerId, mm);
        }

        /// <summary>
        /// Plays one decision of the awaited human seat through the server, as the host does with
        /// what a player sends: a legal move drawn at random becomes the player's signal, and an
        /// end of turn goes to EndTurnOnServer.
        /// </summary>
        public static void PlayHumanDecision(IBackendGameLogicController backend, Game game, ServerMessageManagerBase smm, Random random)
        {
            // Players awaited for input come before those awaited for end of turn, and the first
            // one found plays. First throws InvalidOperationException if nobody is awaited.
            Guid id = game.AwaitingInputFromPlayers.Concat(game.AwaitingEndTurnFromPlayers).First();
            BVBActionBase pending = game.RoundDescription.ActionToComplete;
            // Awaited input means a turn move; otherwise the seat only owes its end of turn.
            BaseBVBAI.STAGE stage = game.AwaitingInputFromPlayers.Contains(id) ? BaseBVBAI.STAGE.PlayerTurn : BaseBVBAI.STAGE.EndTurn;
            // Input during the map-choice phase is the opening castle placement.
            if (game.GamePhase == GamePhase.ChooseMapPlaceCastle && stage == BaseBVBAI.STAGE.PlayerTurn)
                stage = BaseBVBAI.STAGE.InitialCastle;
            var stages = new Dictionary<ActionType, BaseBVBAI.STAGE>
            {
                { ActionType.Castle, BaseBVBAI.STAGE.CastleBonus }, { ActionType.TakeGoods, BaseBVBAI.STAGE.TakeGoods },
                { ActionType.SelectGoodsToIgnore, BaseBVBAI.STAGE.IgnoreGoods }, { ActionType.TakeTileFreely, BaseBVBAI.STAGE.TakeFreely },
                { ActionType.PlaceTileFreely, BaseBVBAI.STAGE.PlaceFreely }, { ActionType.SellGoodsFreely, BaseBVBAI.STAGE.SellFreely }
            };
            // A pending action decides the stage instead. Its type must be in the table above, or
            // the lookup throws KeyNotFoundException.
            if (pending != null)
                stage = stages[pending.Type];
            var take = pending as TakeGoodsAction;
            var ignore = pending as SelectGoodsToIgnoreAction;
            // The depot is PreviousDepot for a goods take, DepotIndex for goods to ignore, and -1
            // otherwise. The amount to ignore, the allowed tile types and the limited flag are set
            // only for their own action types.
            List<AIActionHolder> moves = BaseBVBAI.GetAppropriateActions(id, game, stage,
                take != null ? take.PreviousDepot : ignore != null ? ignore.DepotIndex : -1, ignore != null ? ignore.AmountToIgnore : -1,
                game.Players[id].OptionalMapID, (pending as TakeTileFreelyAction)?.Types, take != null && take.Limited, -1, new ActionLimiter());
            // Picks uniformly among the legal moves.
            AIActionHolder move = moves[random.Next(moves.Count)];
            object[] a = (object[]) move.Arguments;
            // An end of turn is not a signal; it goes straight to EndTurnOnServer.
            if (move.ActionIdentifier == "EndTurn")
            {
                backend.EndTurnOnServer(game, id, smm);
                return;
            }
            Guid g = game.Id;
            // The table holds factories, so only the drawn move's arguments are unboxed. Casting
            // one identifier's arguments as another's would fail.
            var signals = new Dictionary<string, Func<object>>
            {
                { "RequestCompleteIntegerList", () => new RequestCompleteIntegerListSignal(g, (List<int>) a[0]) },
                { "RequestCompleteInteger", () => new RequestCompleteIntegerSignal(g, (int) a[0]) },
                { "RequestMapChoiceAndPlaceCastle", () => new RequestMapChoiceAndPlaceCastleSignal(g, (bool) a[0], (int) a[1]) },
                { "RequestTakeTile", () => new RequestTakeTileSignal(g, (int) a[0], (int) a[1], (int) a[2], (int) a[3], (int) a[4]) },
                { "RequestPlaceTile", () => new RequestPlaceTileSignal(g, (int) a[0], (int) a[1], (int) a[2]) },
                { "RequestSellGoods", () => new RequestSellGoodsSignal(g, (int) a[0], (int) a[1]) },
                { "BuyTile", () => new RequestBuyTileSignal(g, (int) a[0], (int) a[1], (int) a[2], (int) a[3]) },
                { "TakeWorker", () => new RequestTakeWorkerSignal(g, (int) a[0]) }
            };
            // Builds the signal for the drawn identifier and passes it to the seat's switch. An
            // identifier missing from the table throws KeyNotFoundException.
            backend.EndTurnTypeSwitchOnServer(game, id, smm).Switch(signals[move.ActionIdentifier]());
        }

        /// <summary>
        /// A message manager whose AI answers nothing, so a test decides which prompt is answered.
        /// </summary>
        public static AIMessageManager Unanswered(Game game)
        {
            return new AIMessageManager { game = game, Ai = new SilentAI(), Verbose = false };
        }
    }

    /// <summary>
    /// Every prompt returns without sending anything, so an awaited seat stays awaited until the
    /// test acts for it.
    /// </summary>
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
