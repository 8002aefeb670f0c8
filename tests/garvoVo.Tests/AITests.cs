/*
 * Runs each AI through the decision points of IBVBAI and checks the resulting game state.
 * AIsAndDecisions pairs every AI name with every Decision. For each pair, the theory builds a
 * small TestGames match and stages the needed state through ActionController or
 * GameLogicController. It then calls the matching AI method and asserts on how the game moved. Two
 * facts exercise TreeSearchAI's static parameter tables and a full match of RandomAI seats. The
 * static AI cache and parameter tables are shared, and the xUnit collection keeps these tests from
 * running in parallel with others in the same collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using garvoVo.Logic.BVB.AI;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;
using Xunit;

namespace garvoVo.Tests
{
    /// <summary>
    /// The AIs answer each decision point of IBVBAI on a real match state, with a move the rules
    /// accept; TreeSearchAI searches a copy and undoes its trial moves.
    /// </summary>
    [Collection("TreeSearchAI")]
    public class AITests
    {
        /// <summary>
        /// Each value selects one IBVBAI method to call; TakeGoodsLimited calls the same
        /// DoTakeGoods as TakeGoods, with the limited flag set.
        /// </summary>
        public enum Decision
        {
            PlayerTurn, EndTurn, CastleBonus, MapChoice, TakeGoods, TakeGoodsLimited, IgnoreGoods,
            TakeFreely, PlaceFreely, SellFreely, ThrowDice
        }

        /// <summary>
        /// Caches one AI per name, so all theory cases reuse the same instance and any state it
        /// keeps carries over between cases.
        /// </summary>
        private static readonly Dictionary<string, IBVBAI> AIs = new Dictionary<string, IBVBAI>();

        private static IBVBAI GetAI(string name)
        {
            if (!AIs.ContainsKey(name))
            {
                // Any name other than "Random" must match a DIFFICULTY_LEVEL member exactly, or
                // Enum.Parse throws ArgumentException.
                AIs[name] = name == "Random"
                    ? new RandomAI()
                    : (IBVBAI) new TreeSearchAI(false, (TreeSearchAI.DIFFICULTY_LEVEL) Enum.Parse(typeof(TreeSearchAI.DIFFICULTY_LEVEL), name));
            }
            return AIs[name];
        }

        /// <summary>
        /// Yields 3 AI names × 11 decisions = 33 rows of (name, decision).
        /// </summary>
        public static IEnumerable<object[]> AIsAndDecisions()
        {
            foreach (string ai in new[] { "Random", "Easy", "Hard" })
            {
                foreach (Decision decision in Enum.GetValues(typeof(Decision)))
                {
                    yield return new object[] { ai, decision };
                }
            }
        }

        [Theory]
        [MemberData(nameof(AIsAndDecisions))]
        public void AnswersEveryDecisionPointWithAMoveTheRulesAccept(string aiName, Decision decision)
        {
            IBVBAI ai = GetAI(aiName);
            // MapChoice needs the flip-side setup rule, and ThrowDice needs an unstarted game
            // because that case calls StartGame itself.
            Game game = decision == Decision.MapChoice
                ? TestGames.Started(2, SetupRule.FlipSideChoice)
                : decision == Decision.ThrowDice ? TestGames.Create(2) : TestGames.Started(2);
            AIMessageManager mm = TestGames.Unanswered(game);
            // Before any turn is awaited, these two cases act for the first seat in sorted order.
            Player player = decision == Decision.ThrowDice || decision == Decision.MapChoice
                ? game.Players[game.PlayerGuidsSorted[0]] : TestGames.Awaited(game);
            // Cast<int> flattens the 2-D depot array, so this is the total goods before the move,
            // for the TakeGoods check.
            int goodsInDepots = game.GoodsDepots.Cast<int>().Sum();
            // Falls back to depot 0 when no depot has goods, because FirstOrDefault returns 0 on
            // an empty match.
            int depot = Enumerable.Range(0, 6).FirstOrDefault(d => game.HasGoods(d));

            switch (decision)
            {
                case Decision.PlayerTurn:
                    ai.DoPlayerTurn(game, mm, player.Id);
                    // Passes if either die was spent or silverlings were used instead.
                    Assert.True(!player.DiceAvailable[0] || !player.DiceAvailable[1] || player.UsedSilverlings);
                    break;
                case Decision.EndTurn:
                    player.Silverlings = 2;
                    GameLogicController.RequestTakeWorker(game, player.Id, mm, 0);
                    GameLogicController.RequestTakeWorker(game, player.Id, mm, 1);
                    ai.DoEndTurn(game, mm, player.Id);
                    // Accepts either that the player left the end-turn list or that silverlings
                    // were spent.
                    Assert.True(!game.AwaitingEndTurnFromPlayers.Contains(player.Id) || player.UsedSilverlings);
                    break;
                case Decision.CastleBonus:
                    // Puts tile 3 in the first storage slot so the castle action on field 24
                    // leaves a Castle action pending for the AI.
                    player.TileIDsStorage[0] = 3;
                    ActionController.CheckAndExecuteAction(new CastleAction { BuildingField = 24 }, game, player, mm);
                    ai.DoCastleBonusAction(game, mm, player.Id);
                    Assert.NotEqual(ActionType.Castle, game.RoundDescription.ActionToComplete?.Type);
                    // The castle bonus must leave both dice unused.
                    Assert.True(player.DiceAvailable[0] && player.DiceAvailable[1]);
                    break;
                case Decision.MapChoice:
                    ai.DoChooseMapPlaceCastle(game, mm, player.Id, player.OptionalMapID);
                    Assert.Equal(0, player.Map.Fields[player.Map.FirstCastlePos].TileId);
                    Assert.Contains(player.Id, game.AwaitingEndTurnFromPlayers);
                    break;
                case Decision.TakeGoods:
                case Decision.TakeGoodsLimited:
                    bool limited = decision == Decision.TakeGoodsLimited;
                    // For a limited take, the previous depot is the next one after the first depot
                    // with goods, wrapping at 6: depot 2 gives 3, and depot 5 gives 0.
                    int previous = limited ? (depot + 1) % 6 : -1;
                    ActionController.CheckAndExecuteAction(new TakeGoodsAction { Limited = limited, PreviousDepot = previous }, game, player, mm);
                    ai.DoTakeGoods(game, mm, player.Id, limited, previous);
                    // A take either lowers the depot total or moves on to choosing goods to
                    // ignore.
                    Assert.True(game.GoodsDepots.Cast<int>().Sum() < goodsInDepots
                        || game.RoundDescription.ActionToComplete.Type == ActionType.SelectGoodsToIgnore);
                    break;
                case Decision.IgnoreGoods:
                    // The player holds goods 0, 1 and 2, one of each, and depot 4 gets goods 3 and
                    // 4 (one and two), so the AI has to ignore 2.
                    player.TradegoodsTypes = new[] { 0, 1, 2 };
                    player.TradegoodsAmounts = new[] { 1, 1, 1 };
                    game.GoodsDepots[4, 3] = 1;
                    game.GoodsDepots[4, 4] = 2;
                    ActionController.CheckAndExecuteAction(new SelectGoodsToIgnoreAction { DepotIndex = 4, AmountToIgnore = 2 }, game, player, mm);
                    ai.DoSelectGoodsToIgnore(game, mm, player.Id, 4, 2);
                    Assert.Null(game.RoundDescription.ActionToComplete);
                    // Only the three existing slots are checked, and their amounts must stay at 1.
                    Assert.Equal(new[] { 1, 1, 1 }, player.TradegoodsAmounts);
                    break;
                case Decision.TakeFreely:
                    var city = new List<FieldColor> { FieldColor.City };
                    ActionController.CheckAndExecuteAction(new TakeTileFreelyAction { Types = city, BuildingField = 16 }, game, player, mm);
                    ai.DoTakeTileFreely(game, mm, player.Id, city);
                    // A slot of -1 is empty, so at least one filled slot must hold a City tile.
                    Assert.Contains(player.TileIDsStorage, id => id != -1 && game.AllTiles[id].Color == FieldColor.City);
                    break;
                case Decision.PlaceFreely:
                    player.TileIDsStorage[0] = 22;
                    ActionController.CheckAndExecuteAction(new PlaceTileFreelyAction { BuildingField = 16 }, game, player, mm);
                    ai.DoPlaceTileFreely(game, mm, player.Id);
                    Assert.Equal(-1, player.TileIDsStorage[0]);
                    // Tile 22 has to end up on field 31 or field 32.
                    Assert.Contains(22, new[] { player.Map.Fields[31].TileId, player.Map.Fields[32].TileId });
                    break;
                case Decision.SellFreely:
                    ActionController.CheckAndExecuteAction(new SellGoodsFreelyAction { BuildingField = 16 }, game, player, mm);
                    ai.DoSellGoodsFreely(game, mm, player.Id);
                    Assert.True(player.Score > 0);
                    Assert.Null(game.RoundDescription.ActionToComplete);
                    break;
                case Decision.ThrowDice:
                    // With every seat marked as AI, StartGame leaves the first throw to the AI,
                    // which throws 3 dice.
                    foreach (Player seat in game.Players.Values)
                    {
                        seat.IsAI = true;
                    }
                    new GameLogicController().StartGame(game, mm);
                    ai.DoThrowDice(game, mm, player.Id, 3);
                    Assert.Equal(3, player.Dice.Length);
                    // After the first seat throws, the pending throw belongs to the second seat.
                    Assert.Equal(game.PlayerGuidsSorted[1], ((ThrowDieAction) game.RoundDescription.ActionToComplete).PlayerId);
                    break;
            }
        }

        [Fact]
        public void TreeSearchAI_LoadsItsEmbeddedFilesAndSavesAndLoadsParametersAtAPath()
        {
            var ai = new TreeSearchAI(false, TreeSearchAI.DIFFICULTY_LEVEL.Medium);
            // Building the AI loads the parameter rows (71 values each) and the state-count table,
            // whose [24][5][7] entry has 13 values.
            Assert.All(TreeSearchAI.aiParameters, row => Assert.Equal(71, row.Length));
            Assert.Equal(13, TreeSearchAI.roundColorSizeStateCount[24][5][7].Length);

            string path = Path.GetTempFileName();
            try
            {
                // Changes one value, saves it, zeroes it and reloads the file, so the value 2.5
                // can only return through the saved file.
                TreeSearchAI.aiParameters[3][5] = 2.5;
                ai.saveParameters(path);
                TreeSearchAI.aiParameters[3][5] = 0;
                TreeSearchAI.loadParameters(path, false);
                Assert.Equal(2.5, TreeSearchAI.aiParameters[3][5]);
                Assert.Equal(20, File.ReadAllLines(path).Length);
            }
            finally
            {
                File.Delete(path);
                // Reloads the embedded parameters so later tests do not see 2.5 in the shared
                // static table.
                TreeSearchAI.loadParameters("garvoVo.Logic.BVB.AI.aiParams.csv", true);
            }
        }

        [Fact]
        public void AIMessageManager_DrivesAMatchBetweenAIsToItsEnd()
        {
            // A fixed seed keeps the random map setup the same on every run.
            Game game = TestGames.Create(4, SetupRule.RandomSetMap, seed: 21);
            foreach (Player seat in game.Players.Values)
            {
                seat.IsAI = true;
            }
            // One RandomAI answers for every seat, and Verbose is off to keep output quiet.
            var mm = new AIMessageManager { game = game, Ai = new RandomAI(), Verbose = false };

            // StartGame plays on until the game ends before returning, which the asserts below
            // depend on.
            new GameLogicController().StartGame(game, mm);

            Assert.True(game.MetaGameInfos.GameEnded);
            Assert.Equal(GamePhase.EndPhase, game.GamePhase);
            Assert.Equal(game.PlayerGuidsSorted.OrderBy(id => id), game.MetaGameInfos.PlayerIdRankDictionary.Keys.OrderBy(id => id));
            // Every player's map must have at least two filled fields when the game ends.
            Assert.All(game.Players.Values, p => Assert.True(BB7x7.bitcount(p.Map.FilledFields) > 1));
        }
    }
}
