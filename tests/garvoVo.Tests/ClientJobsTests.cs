/*
 * Drives GameLogicController's request methods the way the game client calls them, then checks the
 * game and player state each call leaves behind. Most tests build a game already past setup with
 * TestGames.Started, pick the player whose input is awaited with TestGames.Awaited, and then
 * overwrite dice, workers or storage to set up one exact case. Requests the rules refuse must
 * throw exactly System.Exception, because xUnit's Assert.Throws does not accept derived types.
 * Several tests also check that a refused request leaves the undo list unchanged and that
 * RequestUndo reverses the most recent action first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BVB.AI;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;
using Xunit;

namespace garvoVo.Tests
{
    /// <summary>
    /// The game client's jobs, through GameLogicController as the client calls it. On map 1 the
    /// castle stands on 24 and reaches 16 (City, die 1), 17 (Mountain, 2), 23 (River, 0),
    /// 25 (Pasture, 3), 31 and 32 (Knowledge, 1).
    /// </summary>
    public class ClientJobsTests
    {
        /// <summary>
        /// xUnit creates a new class instance for every test, so each test gets its own dummy
        /// message manager, and every request in that test reports through it.
        /// </summary>
        private readonly BVBDummyMessageManager mm = new BVBDummyMessageManager();

        [Fact]
        public void CreateNewGame_SameSeedAndPlayersGiveTheSameSetup()
        {
            // Two games with seed 11 must deal the same four tile pools. Seed 12 must change the
            // black pool, which these two seeds are assumed to do.
            Game first = TestGames.Create(3, seed: 11);
            Game again = TestGames.Create(3, seed: 11);
            Game other = TestGames.Create(3, seed: 12);

            Assert.Equal(GamePhase.StartPhase, first.GamePhase);
            // The sorted id list must match the order of the ids TestGames.Players(3) hands out,
            // so every later test can index seats through PlayerGuidsSorted.
            Assert.Equal(TestGames.Players(3).Select(p => p.Id), first.PlayerGuidsSorted);
            Assert.Equal(first.BlackTilePool, again.BlackTilePool);
            Assert.Equal(first.BuildingTilePool, again.BuildingTilePool);
            Assert.Equal(first.KnowledgeTilePool, again.KnowledgeTilePool);
            Assert.Equal(first.PastureTilePool, again.PastureTilePool);
            Assert.NotEqual(first.BlackTilePool, other.BlackTilePool);

            // StartGame is an instance method, unlike the static Request calls. Starting both
            // seed-11 games must also deal the same phase goods and the same starting goods to
            // each player.
            new GameLogicController().StartGame(first, mm);
            new GameLogicController().StartGame(again, mm);
            Assert.Equal(first.PhaseGoods, again.PhaseGoods);
            foreach (Guid id in first.PlayerGuidsSorted)
            {
                Assert.Equal(first.Players[id].TradegoodsTypes, again.Players[id].TradegoodsTypes);
                Assert.Equal(first.Players[id].TradegoodsAmounts, again.Players[id].TradegoodsAmounts);
            }
        }

        [Fact]
        public void StartGame_BasicSetupReachesTheFirstTurnAndTheOtherRulesTheMapChoice()
        {
            // With the basic rule, map choice is skipped: play begins in PlayerTurn, only the
            // first player in PlayerOrder is awaited, and that player holds three dice.
            Game basic = TestGames.Started(3);
            Assert.Equal(GamePhase.PlayerTurn, basic.GamePhase);
            Assert.Equal(new[] { basic.PlayerOrder[0] }, basic.AwaitingInputFromPlayers);
            Assert.Equal(3, basic.Players[basic.PlayerOrder[0]].Dice.Length);
            // Each castle is tile 0 on field 24, and a player's reachable bit board starts as
            // exactly that field's neighbours.
            Assert.All(basic.Players.Values, p => Assert.Equal(0, p.Map.Fields[24].TileId));
            Assert.All(basic.Players.Values, p => Assert.Equal(p.Map.Fields[24].NeighborIds, BB7x7.BBtoList(p.Map.ReachableFieldBB)));
            // Phases are counted from 0 and rounds from 1.
            Assert.Equal(0, basic.CurrentPhaseIndex);
            Assert.Equal(1, basic.CurrentRoundIndex);

            // FlipSideChoice awaits every player at once. Each player is offered a different map
            // from 2 to 9, so three players get three distinct ids.
            Game flip = TestGames.Started(3, SetupRule.FlipSideChoice);
            Assert.Equal(GamePhase.ChooseMapPlaceCastle, flip.GamePhase);
            Assert.Equal(flip.PlayerOrder, flip.AwaitingInputFromPlayers);
            List<int> flipMaps = flip.Players.Values.Select(p => p.OptionalMapID).ToList();
            Assert.All(flipMaps, id => Assert.InRange(id, 2, 9));
            Assert.Equal(3, flipMaps.Distinct().Count());

            // RandomSetMap offers one map that all players share.
            Game random = TestGames.Started(3, SetupRule.RandomSetMap);
            Assert.Equal(GamePhase.ChooseMapPlaceCastle, random.GamePhase);
            Assert.Single(random.Players.Values.Select(p => p.OptionalMapID).Distinct());
        }

        [Fact]
        public void RequestMapChoiceAndPlaceCastle_PlacesTheCastleAndTheLastEndTurnStartsThePhase()
        {
            Game game = TestGames.Started(2, SetupRule.FlipSideChoice);
            Player first = game.Players[game.PlayerOrder[0]], second = game.Players[game.PlayerOrder[1]];
            // The castle field is read from a freshly built copy of the offered map, because the
            // player's own map is still map 1 until the choice is made.
            int castle = GameComponentController.CreateMap(first.OptionalMapID).FieldColorIds[(int) FieldColor.Castle][0];

            // true accepts the offered map with its castle field. false keeps map 1 and puts the
            // castle on 24.
            GameLogicController.RequestMapChoiceAndPlaceCastle(game, first.Id, mm, true, castle);
            GameLogicController.RequestMapChoiceAndPlaceCastle(game, second.Id, mm, false, 24);

            Assert.Equal(first.OptionalMapID, first.Map.Id);
            Assert.Equal(0, first.Map.Fields[castle].TileId);
            Assert.Equal(first.Map.Fields[castle].NeighborIds, first.Map.ReachableFieldIds);
            Assert.Equal(1, second.Map.Id);
            // Placing a castle moves a player to the end-turn list in play order. The phase begins
            // only once the last player has ended their turn.
            Assert.Equal(new[] { first.Id, second.Id }, game.AwaitingEndTurnFromPlayers);

            GameLogicController.RequestEndTurn(game, first.Id, mm);
            GameLogicController.RequestEndTurn(game, second.Id, mm);
            Assert.Equal(GamePhase.PlayerTurn, game.GamePhase);
            Assert.Equal(0, game.CurrentPhaseIndex);
        }

        [Fact]
        public void RequestTakeTile_PaysWorkersToTurnTheDieIntoTheDepot()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            player.Dice[0] = 2;
            player.Workers = 5;

            // The die shows 2, and the tile is taken with the die turned to 0: two steps, costing
            // two workers, so 5 becomes 3. The depot slot becomes -1 and the die is spent.
            GameLogicController.RequestTakeTile(game, player.Id, mm, 0, 0, 2, 0, 0);

            Assert.Equal(2, player.TileIDsStorage[0]);
            Assert.Equal(-1, game.TileDepots[0].TileIDs[0]);
            Assert.Equal(3, player.Workers);
            Assert.Equal(0, player.Dice[0]);
            Assert.False(player.DiceAvailable[0]);
        }

        [Fact]
        public void RequestPlaceTile_PutsTheStoredTileOnTheField()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            player.TileIDsStorage[0] = 4;
            player.Dice[0] = 2;
            int workers = player.Workers;

            // Field 17 is a Mountain with die number 2, and die 0 already shows 2, so no workers
            // are paid. Field 17 is also recorded among the player's mine fields.
            GameLogicController.RequestPlaceTile(game, player.Id, mm, 0, 0, 17);

            Assert.Equal(4, player.Map.Fields[17].TileId);
            Assert.Equal(-1, player.TileIDsStorage[0]);
            Assert.Equal(new[] { 17 }, player.MineFields);
            Assert.Equal(workers, player.Workers);
            // The filled field drops out of the reachable set, and its neighbour 9 joins it.
            Assert.Contains(9, player.Map.ReachableFieldIds);
            Assert.DoesNotContain(17, player.Map.ReachableFieldIds);
        }

        [Fact]
        public void RequestSellGoods_ScoresEachGoodOncePerPlayer()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            int goodsType = player.TradegoodsTypes[0], amount = player.TradegoodsAmounts[0];
            // The die is set to the goods type so that it matches the goods being sold.
            player.Dice[0] = goodsType;

            GameLogicController.RequestSellGoods(game, player.Id, mm, 0, 0);

            // Selling slot 0 must score twice its amount, leave 2 silverlings, empty the slot to
            // -1 and add the amount to SoldgoodsAmounts under that type.
            Assert.Equal(2 * amount, player.Score);
            Assert.Equal(2, player.Silverlings);
            Assert.Equal(-1, player.TradegoodsTypes[0]);
            Assert.Equal(amount, player.SoldgoodsAmounts[goodsType]);
        }

        [Fact]
        public void RequestTakeWorker_GivesTwoWorkersForADie()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            int workers = player.Workers;

            // Die 1 is spent on two workers and cannot be used again this turn.
            GameLogicController.RequestTakeWorker(game, player.Id, mm, 1);

            Assert.Equal(workers + 2, player.Workers);
            Assert.False(player.DiceAvailable[1]);
        }

        [Fact]
        public void RequestBuyTile_CostsTwoSilverlingsOnceARound()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            player.Silverlings = 4;
            int tile = game.CentralDepot.TileIDs[0];

            // The first tile of the central depot goes to storage slot 1 for 2 silverlings, and
            // its depot slot becomes -1.
            GameLogicController.RequestBuyTile(game, player.Id, mm, tile, 1, -1, 0);

            Assert.Equal(tile, player.TileIDsStorage[1]);
            Assert.Equal(2, player.Silverlings);
            Assert.Equal(-1, game.CentralDepot.TileIDs[0]);
            // A second purchase in the same round is refused even though 2 silverlings are left.
            Assert.Throws<Exception>(() => GameLogicController.RequestBuyTile(game, player.Id, mm, game.CentralDepot.TileIDs[1], 2, -1, 1));

            // Undo returns the tile to the depot and the silverlings to the player.
            GameLogicController.RequestUndo(game, player.Id, mm);
            Assert.Equal(tile, game.CentralDepot.TileIDs[0]);
            Assert.Equal(4, player.Silverlings);
        }

        [Fact]
        public void RequestComplete_AnswersTheDiceOfAnAISeatAndATakeOfGoods()
        {
            // Create is used instead of Started, so the first seat can be marked as AI before
            // StartGame runs.
            Game game = TestGames.Create(2);
            Player first = game.Players[game.PlayerGuidsSorted[0]];
            first.IsAI = true;
            new GameLogicController().StartGame(game, mm);
            // StartGame stops on a pending ThrowDie action for the AI seat, and a boolean reply to
            // it is refused.
            Assert.Equal(ActionType.ThrowDie, game.RoundDescription.ActionToComplete.Type);
            Assert.Throws<Exception>(() => GameLogicController.RequestCompleteBoolean(game, first.Id, mm, true));

            // An integer list answers ThrowDie, and its values become the seat's dice.
            GameLogicController.RequestCompleteIntegerList(game, first.Id, mm, new List<int> { 1, 2, 3 });

            Assert.Equal(new[] { 1, 2, 3 }, first.Dice);
            Assert.Equal(GamePhase.PlayerTurn, game.GamePhase);
            // Goods depot 3 must then hold one unit of the round's first good.
            Assert.Equal(1, game.GoodsDepots[3, game.RoundGoods[0]]);

            first.TileIDsStorage[0] = 2;
            first.Dice[0] = 0;
            // Tile 2 on field 23, a River with die 0, needs a depot choice and leaves a TakeGoods
            // action pending. Reply 3 names the depot, which then runs empty.
            GameLogicController.RequestPlaceTile(game, first.Id, mm, 0, 0, 23);
            Assert.Equal(ActionType.TakeGoods, game.RoundDescription.ActionToComplete.Type);
            GameLogicController.RequestCompleteInteger(game, first.Id, mm, 3);

            Assert.Null(game.RoundDescription.ActionToComplete);
            Assert.False(game.HasGoods(3));
            Assert.Contains(game.RoundGoods[0], first.TradegoodsTypes);
        }

        [Fact]
        public void RequestEndTurn_PlaysRoundsAndPhasesToTheFinalScoringAndRanking()
        {
            Game game = TestGames.Started(2);
            // Each player's starting goods total is recorded here, because the final score is
            // expected to include it.
            var goods = game.Players.Values.ToDictionary(p => p.Id, p => p.TradegoodsAmounts.Sum());
            int turns = 0;
            while (!game.MetaGameInfos.GameEnded)
            {
                // Each turn only takes workers and ends. With two players the game must end after
                // exactly 50 such turns, at phase index 4.
                TestGames.TakeWorkersAndEndTurn(game, TestGames.Awaited(game).Id);
                turns++;
            }

            Assert.Equal(50, turns);
            Assert.Equal(GamePhase.EndPhase, game.GamePhase);
            Assert.Equal(4, game.CurrentPhaseIndex);
            for (int seat = 0; seat < 2; seat++)
            {
                Player player = game.Players[game.PlayerGuidsSorted[seat]];
                // Seat 0 must end with 101 workers and seat 1 with 102.
                Assert.Equal(seat + 1 + 100, player.Workers);
                // The final score must be the starting goods total, plus 1, plus half the workers
                // with integer division. For 101 workers that half is 50.
                Assert.Equal(goods[player.Id] + 1 + player.Workers / 2, player.Score);
            }
            // OrderBy followed by Last picks the highest score, or the last of any tied players.
            // That player must hold the largest rank value.
            Player best = game.Players.Values.OrderBy(p => p.Score).Last();
            Assert.Equal(game.MetaGameInfos.PlayerIdRankDictionary.Values.Max(), game.MetaGameInfos.PlayerIdRankDictionary[best.Id]);
        }

        [Fact]
        public void RequestUndo_ReversesTheLastActionForItsPlayer()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            int workers = player.Workers;
            player.TileIDsStorage[0] = 4;
            player.Dice[1] = 5;

            // Die 0 is spent on workers. Every later request that uses die 0 must throw and add no
            // entry to UndoActionsBase.
            GameLogicController.RequestTakeWorker(game, player.Id, mm, 0);
            int entries = game.UndoActionsBase.Count;
            Assert.Throws<Exception>(() => GameLogicController.RequestTakeWorker(game, player.Id, mm, 0));
            Assert.Throws<Exception>(() => GameLogicController.RequestTakeTile(game, player.Id, mm, 0, 0, game.TileDepots[0].TileIDs[0], 1, 0));
            Assert.Throws<Exception>(() => GameLogicController.RequestPlaceTile(game, player.Id, mm, 0, 0, 17));
            Assert.Throws<Exception>(() => GameLogicController.RequestSellGoods(game, player.Id, mm, 0, 0));
            Assert.Equal(entries, game.UndoActionsBase.Count);
            // The tile is placed with die 1, the player's last die, which moves the player to the
            // end-turn list.
            GameLogicController.RequestPlaceTile(game, player.Id, mm, 1, 0, 17);
            Assert.Contains(player.Id, game.AwaitingEndTurnFromPlayers);

            // The first undo reverses only the placement: the field is empty, the tile and the die
            // value 5 are back, there are no mine fields, and input is awaited again.
            GameLogicController.RequestUndo(game, player.Id, mm);
            Assert.Equal(-1, player.Map.Fields[17].TileId);
            Assert.Equal(4, player.TileIDsStorage[0]);
            Assert.Equal(5, player.Dice[1]);
            Assert.Empty(player.MineFields);
            Assert.Equal(new[] { player.Id }, game.AwaitingInputFromPlayers);
            Assert.Empty(game.AwaitingEndTurnFromPlayers);

            // The second undo reverses the worker take, so the worker count and die 0 return.
            GameLogicController.RequestUndo(game, player.Id, mm);
            Assert.Equal(workers, player.Workers);
            Assert.True(player.DiceAvailable[0]);
        }

        [Fact]
        public void SurrenderAndAITakeOver_EndTheMatchOnceFewerThanTwoHumansRemain()
        {
            Game game = TestGames.Started(3);
            Guid[] ids = game.PlayerGuidsSorted.ToArray();

            // A surrendering player becomes an AI that has dropped out. The match goes on while
            // two humans remain.
            GameLogicController.Surrender(game, ids[0], mm);
            Assert.True(game.Players[ids[0]].IsAI && game.Players[ids[0]].DroppedOut);
            Assert.False(game.MetaGameInfos.GameEnded);
            // With one human left, the match ends. The remaining player ranks 1 and the first
            // player to surrender ranks 0.
            GameLogicController.Surrender(game, ids[1], mm);
            Assert.True(game.MetaGameInfos.GameEnded);
            Assert.Equal(1, game.MetaGameInfos.PlayerIdRankDictionary[ids[2]]);
            Assert.Equal(0, game.MetaGameInfos.PlayerIdRankDictionary[ids[0]]);

            Game other = TestGames.Started(3);
            GameLogicController.AITakeOver(other, ids[2], mm);
            // An AI takeover gives seat 2 the image "ai_2", and the match continues until a second
            // takeover leaves a single human.
            Assert.Equal("ai_2", other.Players[ids[2]].ImageUrl);
            Assert.False(other.MetaGameInfos.GameEnded);
            GameLogicController.AITakeOver(other, ids[1], mm);
            Assert.True(other.MetaGameInfos.GameEnded);

            // In an AIOnly game, a single takeover is enough to end the match.
            Game aiOnly = TestGames.Started(3, type: GameType.AIOnly);
            GameLogicController.AITakeOver(aiOnly, ids[0], mm);
            Assert.True(aiOnly.MetaGameInfos.GameEnded);
        }

        [Fact]
        public void StopAndResumeContinuing_HoldTheQueueOfACopyUntilTheGameContinues()
        {
            Game game = TestGames.Started(2);
            // On the game as started, both calls must throw.
            Assert.Throws<Exception>(() => GameLogicController.RequestStopAIContinuing(game));
            Assert.Throws<Exception>(() => GameLogicController.RequestResumeAIContinuing(game));

            // The copy is driven through the manager TestGames.Unanswered returns. Stopping before
            // the turn makes the end turn queue one action instead of passing play on.
            var copy = new Game(game);
            var copyManager = TestGames.Unanswered(copy);
            Guid first = TestGames.Awaited(copy).Id;
            GameLogicController.RequestStopAIContinuing(copy);
            GameLogicController.RequestTakeWorker(copy, first, copyManager, 0);
            GameLogicController.RequestTakeWorker(copy, first, copyManager, 1);
            GameLogicController.RequestEndTurn(copy, first, copyManager);
            Assert.Single(copy.RoundDescription.EnqueuedActions);
            Assert.Equal(first, copy.CurrentPlayer);

            // Only after resuming and calling ContinueGame is the queue emptied and play passed to
            // the second player.
            GameLogicController.RequestResumeAIContinuing(copy);
            copyManager.ContinueGame();
            Assert.Empty(copy.RoundDescription.EnqueuedActions);
            Assert.Equal(copy.PlayerOrder[1], copy.CurrentPlayer);
            Assert.Equal(new[] { copy.PlayerOrder[1] }, copy.AwaitingInputFromPlayers);
        }
    }
}
