/*
 * Checks the rule pieces beneath the client's jobs: map layout, the worker-cost functions of
 * GameComponentController, placement checks, region and colour completion, the effect of each kind
 * of tile, and undo. Some tests call GameComponentController directly and so skip the request
 * checks and dice. Others go through GameLogicController, mostly with the Place helper, which
 * makes die 0 match the field so that no workers are needed. Earlier placements are often faked by
 * writing map state by hand: a field's TileId, the FilledFields bit board and the region's
 * NumberCompleted must be changed together. Undo tests compare JSON snapshots of the player and
 * the shared state taken before and after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;
using Xunit;

namespace garvoVo.Tests
{
    /// <summary>
    /// The rules the client's jobs rest on: the maps, worker costs, placing a tile, region and
    /// colour completion, each tile's effect and the undo of a placement.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// A new instance per test, as xUnit creates one for every test method.
        /// </summary>
        private readonly BVBDummyMessageManager mm = new BVBDummyMessageManager();

        /// <summary>
        /// Stores the tile, turns die 0 to the field's number and places the tile with it.
        /// </summary>
        private void Place(Game game, Player player, int tileId, int fieldId)
        {
            player.TileIDsStorage[0] = tileId;
            // A die equal to the field's number needs no turning, so Place never pays workers.
            player.Dice[0] = player.Map.Fields[fieldId].DieNumber;
            // Availability is reset so that Place also works in a later call after die 0 has been
            // spent.
            player.DiceAvailable[0] = true;
            GameLogicController.RequestPlaceTile(game, player.Id, mm, 0, 0, fieldId);
        }

        [Fact]
        public void Maps_AreNineBoardsOfConnectedSingleColourRegions()
        {
            // Maps are numbered 1 to 9. Fields is indexed by square on a 7x7 board, row = id / 7
            // and column = id % 7, and off-board squares are null, leaving 37 fields.
            for (int mapId = 1; mapId <= 9; mapId++)
            {
                PlayerMap map = GameComponentController.CreateMap(mapId);
                List<Field> fields = map.Fields.Where(f => f != null).ToList();
                Assert.Equal(37, fields.Count);
                Assert.All(fields, f => Assert.True(BB7x7.ON_BOARD[f.Id]));
                Assert.NotEmpty(map.FieldColorIds[(int) FieldColor.Castle]);
                // Every field appears once under its die number, so the counts of the six lists
                // add up to 37.
                Assert.Equal(37, map.DieNumberIds.Sum(ids => ids.Count));
                foreach (Field field in fields)
                {
                    Assert.Equal(-1, field.TileId);
                    // Neighbour links must go both ways, and each field's colour bit board must
                    // have that field's square set.
                    Assert.All(field.NeighborIds, n => Assert.Contains(field.Id, map.Fields[n].NeighborIds));
                    Assert.True(BB7x7.SquareOn(map.FieldColorBitBoards[(int) field.FieldColor], field.Id % 7, field.Id / 7));
                }
                foreach (Region region in map.Regions.Values)
                {
                    Assert.InRange(region.RegionSize, 1, 8);
                    Assert.All(region.FieldIds, id => Assert.Equal(region.Color, map.Fields[id].FieldColor));
                    // Connected, and no field of the colour borders it from outside.
                    var reached = new HashSet<int> { region.FieldIds[0] };
                    // Flood fill from the region's first field through neighbours of the same
                    // colour until a pass adds nothing. An equal set proves the region is
                    // connected and that no same-coloured neighbour lies outside it.
                    for (int added = 1; added > 0;)
                    {
                        List<int> next = reached.SelectMany(id => map.Fields[id].NeighborIds)
                            .Where(n => map.Fields[n].FieldColor == region.Color && !reached.Contains(n)).ToList();
                        next.ForEach(n => reached.Add(n));
                        added = next.Count;
                    }
                    Assert.Equal(region.FieldIds.OrderBy(id => id), reached.OrderBy(id => id));
                }
                // A fresh map has no reachable fields until a castle is placed.
                Assert.Empty(map.ReachableFieldIds);
            }
            Assert.Equal(FieldColor.Castle, GameComponentController.CreateMap(1).Fields[24].FieldColor);
        }

        [Fact]
        public void MapChoice_OfANetworkGameIsOfferedOnePlayerAtATime()
        {
            // In a network game with a set random map, the choice goes round one player at a time
            // in play order.
            Game game = TestGames.Started(3, SetupRule.RandomSetMap, type: GameType.Network);
            foreach (Guid id in game.PlayerOrder.ToList())
            {
                Player player = game.Players[id];
                Assert.Equal(id, game.CurrentPlayer);
                // Players later in the order have no map offered yet, which is marked by an id
                // below 1.
                Assert.All(game.PlayerOrder.SkipWhile(other => other != id).Skip(1), other => Assert.True(game.Players[other].OptionalMapID < 1));
                int castle = GameComponentController.CreateMap(player.OptionalMapID).FieldColorIds[(int) FieldColor.Castle][0];
                // Declining the offered map is refused here, so each player must accept it and end
                // their turn before the next is asked.
                Assert.Throws<Exception>(() => GameLogicController.RequestMapChoiceAndPlaceCastle(game, id, mm, false, 24));
                GameLogicController.RequestMapChoiceAndPlaceCastle(game, id, mm, true, castle);
                GameLogicController.RequestEndTurn(game, id, mm);
            }
            Assert.Single(game.Players.Values.Select(p => p.Map.Id).Distinct());
            Assert.Equal(GamePhase.PlayerTurn, game.GamePhase);
        }

        [Fact]
        public void WorkerCosts_CountStepsRoundTheDieAndTheKnowledgeThatSavesThem()
        {
            Player player = TestGames.Create(2).Players.Values.First();
            // The die wraps round its six faces: 0 to 5 is one step, so one worker.
            Assert.Equal(1, GameComponentController.GetTakeTileWorkersReq(0, 5, player, null));
            // 1 to 4 is three steps either way, so three workers.
            Assert.Equal(3, GameComponentController.GetPlaceWorkerTileReq(1, 4, FieldColor.City, player, null));
            // Goods 4 to 0 goes 4, 5, 0: two steps.
            Assert.Equal(2, GameComponentController.GetGoodsWorkersReq(4, 0, player, null));

            player.CollectedKnowledge.Add(12);
            // With knowledge 12, the two steps from 1 to 3 cost only one worker to take a tile.
            Assert.Equal(1, GameComponentController.GetTakeTileWorkersReq(1, 3, player, null));

            player.CollectedKnowledge.Add(9);
            // Knowledge 9 lowers the City cost from 1 to 4 from three to two.
            Assert.Equal(2, GameComponentController.GetPlaceWorkerTileReq(1, 4, FieldColor.City, player, null));
            player.CollectedKnowledge.Add(10);
            // With knowledge 10 as well, one step on a Pasture costs nothing.
            Assert.Equal(0, GameComponentController.GetPlaceWorkerTileReq(2, 1, FieldColor.Pasture, player, null));
            player.CollectedKnowledge.Add(11);
            // With knowledge 11 as well, two steps on a Mountain cost one.
            Assert.Equal(1, GameComponentController.GetPlaceWorkerTileReq(0, 2, FieldColor.Mountain, player, null));

            player.CollectedKnowledge.Add(8);
            // Knowledge 8 lowers the two goods steps from 0 to 2 to one.
            Assert.Equal(1, GameComponentController.GetGoodsWorkersReq(0, 2, player, null));
        }

        [Fact]
        public void PlaceTile_RefusesAnUnreachableFullOrOtherColouredFieldAndATwinBuildingInARegion()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            // Field 30 is not a neighbour of the castle on 24, and field 16 is a City, so tile 22
            // is refused on both.
            Assert.Throws<Exception>(() => Place(game, player, 22, 30));
            Assert.Throws<Exception>(() => Place(game, player, 22, 16));

            // A refused field costs nothing: the die is neither paid for nor turned.
            int die = (player.Map.Fields[30].DieNumber + 3) % 6;
            player.Dice[0] = die;
            player.Workers = 5;
            Assert.Throws<Exception>(() => GameLogicController.RequestPlaceTile(game, player.Id, mm, 0, 0, 30));
            Assert.Equal(5, player.Workers);
            Assert.Equal(die, player.Dice[0]);

            // Tile 22 on the Knowledge field 31 hands the player knowledge 1. A second tile on the
            // now full field is refused.
            Place(game, player, 22, 31);
            Assert.Equal(new[] { 1 }, player.CollectedKnowledge);
            Assert.Throws<Exception>(() => Place(game, player, 23, 31));

            Game other = TestGames.Started(2);
            Player builder = TestGames.Awaited(other);
            // Building 13 goes on City 16. Both players then take workers and end their turns, so
            // the builder acts again with other fields of that City region reachable.
            Place(other, builder, 13, 16);
            GameLogicController.RequestTakeWorker(other, builder.Id, mm, 1);
            GameLogicController.RequestEndTurn(other, builder.Id, mm);
            TestGames.TakeWorkersAndEndTurn(other, TestGames.Awaited(other).Id);
            // A reachable field in the same region as 16 is chosen for the second building.
            int twin = builder.Map.Regions[builder.Map.Fields[16].RegionId].FieldIds.First(id => builder.Map.ReachableFieldIds.Contains(id));
            // Tile 21 is refused in the region that already holds tile 13.
            Assert.Throws<Exception>(() => Place(other, builder, 21, twin));

            // This knowledge lifts that refusal. Die 0 is not reset here, so workers are set to
            // cover turning it.
            builder.CollectedKnowledge.Add(Knowledge.CanPlaceSameBuidlingsNextToEachOther);
            builder.TileIDsStorage[0] = 21;
            builder.Workers = 5;
            GameLogicController.RequestPlaceTile(other, builder.Id, mm, 0, 0, twin);
            Assert.Equal(21, builder.Map.Fields[twin].TileId);
        }

        [Fact]
        public void FillingARegionScoresItsSizeAndThePhaseBonus_AndAColourTheFirstAndSecondBonus()
        {
            Game game = TestGames.Started(3);
            Player[] players = game.PlayerOrder.Select(id => game.Players[id]).ToArray();
            Player first = players[0];
            // Field 23 is a River region of size 1, so it fills at once and scores its size plus
            // 10 in phase index 0, all recorded as the region's completion points.
            Place(game, first, 2, 23);
            Assert.Equal(GameComponentController.REGION_SIZE_SCORE[1] + 10, first.Score);
            Assert.Equal(first.Score, first.Map.Regions[first.Map.Fields[23].RegionId].ActualCompletionPoints);

            // In the third phase, every mountain of map 1 but 17 is taken; 17 then fills the
            // colour and its region.
            game.CurrentPhaseIndex = 2;
            foreach (Player player in players)
            {
                // Mountains 9 and 48 are marked filled on every player's map. The bit board and
                // the region counters are changed along with the tiles so that the three stay in
                // step.
                player.Map.Fields[9].TileId = player.Map.Fields[48].TileId = 4;
                player.Map.FilledFields.bb |= BB7x7.SINGLE_SQUARE[9] | BB7x7.SINGLE_SQUARE[48];
                player.Map.Regions[player.Map.Fields[9].RegionId].NumberCompleted++;
                player.Map.Regions[player.Map.Fields[48].RegionId].NumberCompleted++;
                player.TileIDsStorage[1] = 5;
            }
            var scores = new List<float>();
            foreach (Player player in players)
            {
                float before = player.Score;
                // PlaceTile is called directly, from storage slot 1 onto field 17, so no dice or
                // request checks apply. Players are served in play order.
                GameComponentController.PlaceTile(1, 17, game, player, -1, mm);
                scores.Add(player.Score - before);
            }
            // Field 17 fills a size-2 region, worth its size score plus 6 in phase index 2.
            // Filling the colour first adds 6 more and second adds 4, while the third player gets
            // only the region score.
            int region = GameComponentController.REGION_SIZE_SCORE[2] + 6;
            Assert.Equal(new float[] { region + 6, region + 4, region }, scores);
            // CompletionBonuses lists the players who filled the colour, in order. The first
            // player gets a big bonus, the second a small one.
            Assert.Equal(new[] { players[0].Id, players[1].Id }, game.CompletionBonuses[(int) FieldColor.Mountain]);
            Assert.Equal(new[] { FieldColor.Mountain }, players[0].BigBonuses);
            Assert.Equal(new[] { FieldColor.Mountain }, players[1].SmallBonuses);
            Assert.Empty(players[2].BigBonuses.Concat(players[2].SmallBonuses));
        }

        [Fact]
        public void UndoPlaceTile_ReturnsThePlayerAndTheBonusesToTheirStateBefore()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            foreach (int mountain in new[] { 9, 48 })
            {
                player.Map.Fields[mountain].TileId = 4;
                player.Map.FilledFields.bb |= BB7x7.SINGLE_SQUARE[mountain];
                player.Map.Regions[player.Map.Fields[mountain].RegionId].NumberCompleted++;
            }
            // Reachable fields are rebuilt from the faked filled fields, so the map matches a real
            // game before the snapshot.
            player.Map.ReachableFieldBB = new BB7x7(BB7x7.NeighboringEmpty(player.Map.FilledFields));
            player.Map.ReachableFieldIds = BB7x7.BBtoList(player.Map.ReachableFieldBB);
            player.TileIDsStorage[1] = 5;
            // A snapshot of the player and the colour bonuses, taken before the tile that fills
            // the Mountain colour is placed.
            string before = JsonSerializer.Serialize(player) + JsonSerializer.Serialize(game.CompletionBonuses);

            GameComponentController.PlaceTile(1, 17, game, player, -1, mm);
            Assert.NotEmpty(player.BigBonuses);
            GameComponentController.UndoPlaceTile(1, 17, game, player, -1, mm);
            // Storage slot 1 is set back by hand, so the comparison covers everything else the
            // placement changed.
            player.TileIDsStorage[1] = 5;

            Assert.Equal(before, JsonSerializer.Serialize(player) + JsonSerializer.Serialize(game.CompletionBonuses));
        }

        [Fact]
        public void TransferTile_DiscardsTheTileItReplacesAndItsUndoPutsBothBack()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            player.TileIDsStorage[2] = 22;
            int taken = game.TileDepots[1].TileIDs[1];

            // Tile 22 in storage slot 2 is replaced by the tile from depot 1, slot 1. Afterwards
            // only the last colour flag of depot 1 is set.
            GameComponentController.TransferTileFromDepotToPlayer(game, 1, 1, player, taken, 2, mm);
            Assert.Equal(taken, player.TileIDsStorage[2]);
            Assert.Equal(new[] { false, false, false, false, false, true }, game.TileDepots[1].HasColor);

            // The undo must put tile 22 back in slot 2, return the taken tile to its depot slot
            // and set the Knowledge flag again.
            GameComponentController.UndoTransferTileFromDepotToPlayer(game, 1, 1, player, 22, 2);
            Assert.Equal(22, player.TileIDsStorage[2]);
            Assert.Equal(taken, game.TileDepots[1].TileIDs[1]);
            Assert.True(game.TileDepots[1].HasColor[(int) FieldColor.Knowledge]);
        }

        [Fact]
        public void Goods_AreDrawnFromTheSupplyLeftAndTheIgnoredTypesStayInTheDepot()
        {
            // A seeded random number generator. The supply holds two of type 1 and one of type 4,
            // so three draws must return exactly those, in any order, and empty every count.
            var random = new garvoVo.BaseLogic.Tools.CoreClrRandom(3);
            int[] left = { 0, 2, 0, 0, 1, 0 };
            var drawn = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                drawn.Add(GameComponentController.GetRandomGoodLeft(left, random));
            }
            Assert.Equal(new[] { 1, 1, 4 }, drawn.OrderBy(g => g));
            Assert.All(left, n => Assert.Equal(0, n));

            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            // The player holds one each of types 0 and 1, and the third slot is empty.
            player.TradegoodsTypes = new[] { 0, 1, -1 };
            player.TradegoodsAmounts = new[] { 1, 1, 0 };
            // Depot 2 holds 2 of type 0, 1 of type 4 and 3 of type 5.
            game.GoodsDepots[2, 0] = 2;
            game.GoodsDepots[2, 4] = 1;
            game.GoodsDepots[2, 5] = 3;
            player.TileIDsStorage[0] = 2;
            player.Dice[0] = 0;
            GameLogicController.RequestPlaceTile(game, player.Id, mm, 0, 0, 23);
            // Taking depot 2 brings two new types, 4 and 5, for one free slot, so a
            // SelectGoodsToIgnore action follows.
            GameLogicController.RequestCompleteInteger(game, player.Id, mm, 2);
            Assert.Equal(ActionType.SelectGoodsToIgnore, game.RoundDescription.ActionToComplete.Type);
            // Type 0 is already held, so it cannot be ignored.
            Assert.Throws<Exception>(() => GameLogicController.RequestCompleteIntegerList(game, player.Id, mm, new List<int> { 0 }));

            // Ignoring type 4 adds 2 to type 0, giving 3, puts 3 of type 5 in the free slot, and
            // leaves the type-4 good in the depot.
            GameLogicController.RequestCompleteIntegerList(game, player.Id, mm, new List<int> { 4 });

            Assert.Equal(new[] { 0, 1, 5 }, player.TradegoodsTypes);
            Assert.Equal(new[] { 3, 1, 3 }, player.TradegoodsAmounts);
            Assert.Equal(1, game.GoodsDepots[2, 4]);
            // The take also puts the player at place 1 on the ship track.
            Assert.Equal(1, game.ShipTrack.ToList().FindIndex(place => place.Contains(player.Id)));
        }

        [Fact]
        public void Buildings_PayOutOrOfferTheirFreeSaleTakeOrPlacement()
        {
            Game tower = TestGames.Started(2);
            Player player = TestGames.Awaited(tower);
            // The region around 16 is larger than one field, so placing there does not fill it,
            // and the 4 points come from the Watchtower alone.
            Assert.True(player.Map.Regions[player.Map.Fields[16].RegionId].RegionSize > 1);
            Place(tower, player, 13, 16);
            Assert.Equal(4, player.Score);
            Assert.Equal(1, player.BuildingAmount[(int) BuildingType.Watchtower]);

            Game warehouse = TestGames.Started(2);
            player = TestGames.Awaited(warehouse);
            int amount = player.TradegoodsAmounts[0];
            // Tile 6 offers a SellGoodsFreely action. Reply 0 sells slot 0 without a die, for
            // twice its amount.
            Place(warehouse, player, 6, 16);
            Assert.Equal(ActionType.SellGoodsFreely, warehouse.RoundDescription.ActionToComplete.Type);
            GameLogicController.RequestCompleteInteger(warehouse, player.Id, mm, 0);
            Assert.Equal(2 * amount, player.Score);
            Assert.Equal(-1, player.TradegoodsTypes[0]);

            Game workshop = TestGames.Started(2);
            player = TestGames.Awaited(workshop);
            // Tile 7 offers to take a City tile freely. The reply names depot 0 and the tile, and
            // the tile lands in storage slot 1.
            Place(workshop, player, 7, 16);
            Assert.Equal(new[] { FieldColor.City }, ((TakeTileFreelyAction) workshop.RoundDescription.ActionToComplete).Types);
            int building = workshop.TileDepots[0].TileIDs[1];
            GameLogicController.RequestCompleteIntegerList(workshop, player.Id, mm, new List<int> { 0, building, 1, 1 });
            Assert.Equal(building, player.TileIDsStorage[1]);
            Assert.Null(workshop.RoundDescription.ActionToComplete);

            Game cityHall = TestGames.Started(2);
            player = TestGames.Awaited(cityHall);
            player.TileIDsStorage[2] = 22;
            // Tile 12 offers a PlaceTileFreely action. The reply {2, 31} places the tile in
            // storage slot 2 on the reachable Knowledge field 31.
            Place(cityHall, player, 12, 16);
            Assert.Equal(ActionType.PlaceTileFreely, cityHall.RoundDescription.ActionToComplete.Type);
            GameLogicController.RequestCompleteIntegerList(cityHall, player.Id, mm, new List<int> { 2, 31 });
            Assert.Equal(22, player.Map.Fields[31].TileId);
            Assert.Equal(-1, player.TileIDsStorage[2]);
        }

        [Fact]
        public void UndoOfADeclinedFreeChoice_ChangesNothing_AndARefusedReplyLeavesNoUndoEntry()
        {
            foreach (int building in new[] { 6, 7, 12 })
            {
                Game game = TestGames.Started(2);
                Player player = TestGames.Awaited(game);
                player.TileIDsStorage[2] = 22;
                Place(game, player, building, 16);
                // The snapshot is taken after the building is placed, so the undo below must
                // reverse only the declined choice.
                int entries = game.UndoActionsBase.Count;
                string before = JsonSerializer.Serialize(player) + JsonSerializer.Serialize(game.TileDepots);
                if (building == 6)
                {
                    // The empty goods slot cannot be sold, and the refusal adds no undo entry. A
                    // reply of -1 declines the sale.
                    Assert.Throws<Exception>(() => GameLogicController.RequestCompleteInteger(game, player.Id, mm, Array.IndexOf(player.TradegoodsTypes, -1)));
                    Assert.Equal(entries, game.UndoActionsBase.Count);
                    GameLogicController.RequestCompleteInteger(game, player.Id, mm, -1);
                }
                else
                {
                    // Replies that must be refused: for 7 a take naming tile 22, and for 12 a
                    // placement from slot 0, which Place has just emptied. After the refusal, a
                    // list holding only -1 declines.
                    var refused = building == 7 ? new List<int> { 0, 22, 1, 1 } : new List<int> { 0, 31 };
                    Assert.Throws<Exception>(() => GameLogicController.RequestCompleteIntegerList(game, player.Id, mm, refused));
                    Assert.Equal(entries, game.UndoActionsBase.Count);
                    GameLogicController.RequestCompleteIntegerList(game, player.Id, mm, new List<int> { -1 });
                }

                GameLogicController.RequestUndo(game, player.Id, mm);
                Assert.Equal(before, JsonSerializer.Serialize(player) + JsonSerializer.Serialize(game.TileDepots));
            }
        }

        [Fact]
        public void CastlePastureAndMine_GiveADielessAction_ScoreAnimals_AndPayEachPhase()
        {
            Game game = TestGames.Started(2);
            Player player = TestGames.Awaited(game);
            // Tile 48 on Pasture 25, die number 3, scores 2 and gives two pigs.
            Place(game, player, 48, 25);
            Assert.Equal(2, player.Score);
            Assert.Equal(2, player.AnimalAmount[(int) AnimalType.Pig]);
            // Mine tile 4 goes on Mountain 17 with die 1, which is already set to that field's
            // number 2.
            player.TileIDsStorage[1] = 4;
            player.Dice[1] = 2;
            GameLogicController.RequestPlaceTile(game, player.Id, mm, 1, 1, 17);
            GameLogicController.RequestEndTurn(game, player.Id, mm);

            // A path of a knowledge tile and a building leads to the castle field 41.
            foreach (int[] tileAndField in new[] { new[] { 22, 32 }, new[] { 13, 40 }, new[] { 1, 41 } })
            {
                // The other player's turn passes with workers taken, so the test player acts again
                // each time round.
                TestGames.TakeWorkersAndEndTurn(game, TestGames.Awaited(game).Id);
                Place(game, player, tileAndField[0], tileAndField[1]);
                if (tileAndField[1] != 41)
                {
                    GameLogicController.RequestTakeWorker(game, player.Id, mm, 1);
                    GameLogicController.RequestEndTurn(game, player.Id, mm);
                }
            }
            // The castle tile on 41 leaves a Castle action pending. Taking workers with die index
            // -1 answers it without a die, so die 1 stays available.
            Assert.Equal(ActionType.Castle, game.RoundDescription.ActionToComplete.Type);
            int workers = player.Workers;
            GameLogicController.RequestTakeWorker(game, player.Id, mm, -1);
            Assert.Equal(workers + 2, player.Workers);
            Assert.Null(game.RoundDescription.ActionToComplete);
            Assert.True(player.DiceAvailable[1]);

            int silverlings = player.Silverlings;
            while (game.CurrentPhaseIndex == 0)
            {
                // Whoever is awaited, for input or for an end turn, spends dice on workers or ends
                // the turn until the phase changes.
                Player awaited = game.Players[game.AwaitingInputFromPlayers.Concat(game.AwaitingEndTurnFromPlayers).First()];
                if (awaited.HasAvailableDice())
                {
                    GameLogicController.RequestTakeWorker(game, awaited.Id, mm, awaited.DiceAvailable[0] ? 0 : 1);
                }
                else
                {
                    GameLogicController.RequestEndTurn(game, awaited.Id, mm);
                }
            }
            // When phase 0 ends, the mine placed on 17 pays one silverling.
            Assert.Equal(silverlings + 1, player.Silverlings);
        }
    }
}
