using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;

namespace garvoVo.Logic.BVB.Controller
{
    /// <summary>
    /// The game's components and the rules that move them: maps, tiles and their pools, goods,
    /// dice, the worker cost of turning a die, and placing a tile with its effect and scoring.
    /// </summary>
    public class GameComponentController
    {
        #region constants

        /// <summary>
        /// Points for filling a region, by its size.
        /// </summary>
        public static readonly int[] REGION_SIZE_SCORE = { 0, 1, 3, 6, 10, 15, 21, 28, 36 };

        /// <summary>
        /// Points added to a filled region's score, by the phase it is filled in.
        /// </summary>
        private static readonly int[] PHASE_BONUS = { 10, 8, 6, 4, 2 };

        /// <summary>
        /// Colour letters of the maps, in FieldColor order: Pasture, River, City, Mountain,
        /// Knowledge and X for Castle.
        /// </summary>
        private const string COLOR_LETTERS = "PRCMKX";

        /// <summary>
        /// Maps 1 to 9, each a row of colour letters and a row of die numbers for the 37 fields on
        /// the board, in field id order; a space ends each of the seven board rows. Map 1 is the
        /// standard side, with a castle field at 24.
        /// </summary>
        private static readonly string[][] MAPS =
        {
            new[] { "CXKK KCMCC CCCMCC PPRXPPR PKKKRR PRCCX RXCM", "3240 23430 101210 1202330 431140 25452 1443" },
            new[] { "RRPP RXKKC XMMCCC CCRCPKK XCXPPK MRKPC RCCC", "0534 02014 403001 3231124 143252 23430 4121" },
            new[] { "CCRR CKKXM XRCCPP PCCRRCC PCKRCC PPXKM XKKM", "1113 04222 502330 4304100 234121 33204 1445" },
            new[] { "MMPR CPPKK CCPMCK XCRCCCX KPRXRC PRKCR XKCC", "0201 10514 333003 2113442 215033 22042 4144" },
            new[] { "PCCC PKKMM XCCCCX PPPCKRR XPRKKR RKXMC RCCC", "2114 11143 251243 4240200 534333 20230 4100" },
            new[] { "MMXK RRRKC XCCKCC PCCPRKC PCPRKX PXMCC PKRC", "3043 14044 213330 2223024 014210 01132 5415" },
            new[] { "PPKR CKXRR CCKKXC CRRXPCC MCCPPK MCMPK CCXR", "3105 34212 252131 3303202 410302 40141 0444" },
            new[] { "RRXC PPRCK MPPCKK PKKXRXR PCMCKR CCMCC CCXC", "0402 34234 004240 3331145 121153 34021 1022" },
            new[] { "CCCC KCPXK KMRPPK KMXRPXR RKCRCC RCMPC CCXP", "5300 43420 114404 2031231 221413 40312 2305" }
        };

        #endregion

        #region Map

        /// <summary>
        /// Builds map mapId (1 to 9) with no tile placed: the 37 fields on the board with their
        /// colour, die number, neighbours and region, the colour and die-number boards, and
        /// empty filled and reachable sets.
        /// </summary>
        public static PlayerMap CreateMap(int mapId)
        {
            string colors = MAPS[mapId - 1][0].Replace(" ", "");
            string dice = MAPS[mapId - 1][1].Replace(" ", "");
            var map = new PlayerMap
            {
                Id = mapId,
                Fields = new Field[49],
                Regions = new Dictionary<int, Region>(),
                FilledFields = new BB7x7(),
                DieNumberBitBoards = new BB7x7[6],
                FieldColorBitBoards = new BB7x7[6],
                FieldColorIds = new List<int>[6],
                DieNumberIds = new List<int>[6],
                ReachableFieldIds = new List<int>()
            };
            for (int i = 0; i < 6; i++)
            {
                map.DieNumberBitBoards[i] = new BB7x7();
                map.FieldColorBitBoards[i] = new BB7x7();
                map.FieldColorIds[i] = new List<int>();
                map.DieNumberIds[i] = new List<int>();
            }

            int letter = 0;
            for (int id = 0; id < 49; id++)
            {
                if (!BB7x7.ON_BOARD[id])
                {
                    continue;
                }
                var field = new Field((FieldColor) COLOR_LETTERS.IndexOf(colors[letter]))
                {
                    Id = id,
                    DieNumber = dice[letter] - '0',
                    TileId = -1,
                    NeighborIds = BB7x7.BBtoList(new BB7x7(BB7x7.NeighboringEmpty(new BB7x7(BB7x7.SINGLE_SQUARE[id]))))
                };
                letter++;
                map.Fields[id] = field;
                map.FieldColorBitBoards[(int) field.FieldColor].bb |= BB7x7.SINGLE_SQUARE[id];
                map.FieldColorIds[(int) field.FieldColor].Add(id);
                map.DieNumberBitBoards[field.DieNumber].bb |= BB7x7.SINGLE_SQUARE[id];
                map.DieNumberIds[field.DieNumber].Add(id);
            }

            // A region is a set of connected fields of one colour, gathered from its lowest id.
            foreach (Field start in map.Fields)
            {
                if (start == null || start.RegionId != -1)
                {
                    continue;
                }
                var region = new Region
                {
                    Id = Region.GetNextID(),
                    Color = start.FieldColor,
                    FieldIds = new List<int>(),
                    LocationsBitBoard = new BB7x7()
                };
                map.Regions[region.Id] = region;
                var open = new List<Field> { start };
                start.RegionId = region.Id;
                while (open.Count > 0)
                {
                    Field field = open[open.Count - 1];
                    open.RemoveAt(open.Count - 1);
                    region.AddField(field);
                    foreach (int neighborId in field.NeighborIds)
                    {
                        Field neighbor = map.Fields[neighborId];
                        if (neighbor.RegionId == -1 && neighbor.FieldColor == region.Color)
                        {
                            neighbor.RegionId = region.Id;
                            open.Add(neighbor);
                        }
                    }
                }
            }
            return map;
        }

        #endregion

        #region Tiles

        /// <summary>
        /// Every tile kind, indexed by tile id: 0-1 castle, 2-3 ship, 4-5 mine, 6-21 buildings of
        /// type (id - 6) mod 8, 22-47 knowledge of type id - 21, and 48-59 pastures of the four
        /// animals, 2, 3 or 4 of them.
        /// </summary>
        public static Tile[] CreateAllTiles()
        {
            var tiles = new Tile[60];
            for (int id = 0; id < tiles.Length; id++)
            {
                var tile = new Tile { Id = id, BuildingType = BuildingType.None, AnimalType = AnimalType.None };
                if (id < 2)
                {
                    tile.Color = FieldColor.Castle;
                }
                else if (id < 4)
                {
                    tile.Color = FieldColor.River;
                }
                else if (id < 6)
                {
                    tile.Color = FieldColor.Mountain;
                }
                else if (id < 22)
                {
                    tile.Color = FieldColor.City;
                    tile.BuildingType = (BuildingType) ((id - 6) % 8);
                }
                else if (id < 48)
                {
                    tile.Color = FieldColor.Knowledge;
                    tile.KnowledgeType = id - 21;
                }
                else
                {
                    tile.Color = FieldColor.Pasture;
                    tile.AnimalType = (AnimalType) ((id - 48) % 4);
                    tile.AnimalAmount = 2 + (id - 48) / 4;
                }
                tiles[id] = tile;
            }
            return tiles;
        }

        /// <summary>
        /// The tiles of the central depot: four each of castle 1, ship 3 and mine 5, every
        /// building and every pasture, 40 in all, enough for eight a phase.
        /// </summary>
        public static List<int> CreateBlackTilePool(CoreClrRandom random)
        {
            var pool = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                pool.AddRange(new[] { 1, 3, 5 });
            }
            pool.AddRange(Enumerable.Range(6, 16));
            pool.AddRange(Enumerable.Range(48, 12));
            return Shuffle(pool, random);
        }

        /// <summary>
        /// Every pasture twice: 24 tiles for the four a phase.
        /// </summary>
        public static List<int> CreatePastureTilePool(CoreClrRandom random)
        {
            var pool = new List<int>();
            pool.AddRange(Enumerable.Range(48, 12));
            pool.AddRange(Enumerable.Range(48, 12));
            return Shuffle(pool, random);
        }

        /// <summary>
        /// Every building three times: 48 tiles for the eight a phase.
        /// </summary>
        public static List<int> CreateBuildingTilePool(CoreClrRandom random)
        {
            var pool = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                pool.AddRange(Enumerable.Range(6, 16));
            }
            return Shuffle(pool, random);
        }

        /// <summary>
        /// Every knowledge tile once: 26 tiles for the four a phase.
        /// </summary>
        public static List<int> CreateKnowledgeTilePool(CoreClrRandom random)
        {
            return Shuffle(Enumerable.Range(22, 26).ToList(), random);
        }

        private static List<int> Shuffle(List<int> pool, CoreClrRandom random)
        {
            for (int i = pool.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                int swap = pool[i];
                pool[i] = pool[j];
                pool[j] = swap;
            }
            return pool;
        }

        /// <summary>
        /// Takes the top id off a pool.
        /// </summary>
        public static int GetNextFromPile(List<int> pile)
        {
            int tileId = pile[pile.Count - 1];
            pile.RemoveAt(pile.Count - 1);
            return tileId;
        }

        /// <summary>
        /// The tile leaves its depot slot (depot -1 is the central one) for the storage slot; a
        /// tile already in that slot is discarded.
        /// </summary>
        public static void TransferTileFromDepotToPlayer(Game game, int depotIndex, int slot, Player player,
            int tileId, int storageIndex, IBVBMessageManager messageManager)
        {
            TileDepot depot = depotIndex == -1 ? game.CentralDepot : game.TileDepots[depotIndex];
            if (player.TileIDsStorage[storageIndex] != -1)
            {
                messageManager.DisplayPlayerDiscardTile(player.Id, storageIndex, player.TileIDsStorage[storageIndex]);
            }
            player.TileIDsStorage[storageIndex] = tileId;
            depot.TileIDs[slot] = -1;
            UpdateDepotColors(game, depot);
            messageManager.DisplayPlayerTookTile(player.Id, depotIndex, tileId, storageIndex, slot);
        }

        /// <summary>
        /// Puts the stored tile back into its depot slot and the prior content into the storage
        /// slot.
        /// </summary>
        public static void UndoTransferTileFromDepotToPlayer(Game game, int depotIndex, int slot, Player player,
            int priorStorageContent, int storageIndex)
        {
            TileDepot depot = depotIndex == -1 ? game.CentralDepot : game.TileDepots[depotIndex];
            depot.TileIDs[slot] = player.TileIDsStorage[storageIndex];
            player.TileIDsStorage[storageIndex] = priorStorageContent;
            UpdateDepotColors(game, depot);
        }

        private static void UpdateDepotColors(Game game, TileDepot depot)
        {
            for (int i = 0; i < depot.HasColor.Length; i++)
            {
                depot.HasColor[i] = false;
            }
            foreach (int tileId in depot.TileIDs)
            {
                if (tileId != -1)
                {
                    depot.HasColor[(int) game.AllTiles[tileId].Color] = true;
                }
            }
        }

        #endregion

        #region Goods and dice

        /// <summary>
        /// Draws one good from the supply, each good left as likely as any other, and lowers the
        /// supply of its type.
        /// </summary>
        public static int GetRandomGoodLeft(int[] goodsLeft, CoreClrRandom random)
        {
            int draw = random.Next(goodsLeft.Sum());
            int goodsType = 0;
            while (draw >= goodsLeft[goodsType])
            {
                draw -= goodsLeft[goodsType];
                goodsType++;
            }
            goodsLeft[goodsType]--;
            return goodsType;
        }

        /// <summary>
        /// Moves every good of the depot but the ignored types into the player's slots.
        /// </summary>
        public static void TransferGoodsFromDepotToPlayer(int depotIndex, Player player, Game game,
            List<int> ignoredTypes, IBVBMessageManager messageManager)
        {
            var addedGoods = new List<int>();
            for (int goodsType = 0; goodsType < 6; goodsType++)
            {
                if (ignoredTypes.Contains(goodsType))
                {
                    continue;
                }
                for (int i = 0; i < game.GoodsDepots[depotIndex, goodsType]; i++)
                {
                    PlayerController.AddGoodToPlayer(player, goodsType);
                    addedGoods.Add(goodsType);
                }
                game.GoodsDepots[depotIndex, goodsType] = 0;
            }
            messageManager.DisplayTransferGoodsFromDepotToPlayer(player.Id, depotIndex, addedGoods);
        }

        /// <summary>
        /// Faces 0 to 5 of the given number of dice.
        /// </summary>
        public static List<int> ThrowDie(int amount, CoreClrRandom random)
        {
            var faces = new List<int>();
            for (int i = 0; i < amount; i++)
            {
                faces.Add(random.Next(6));
            }
            return faces;
        }

        /// <summary>
        /// Workers to turn the die into the depot index; knowledge 12 gives one step free.
        /// </summary>
        public static int GetTakeTileWorkersReq(int die, int depotIndex, Player player, IBVBMessageManager messageManager)
        {
            return GetWorkersReq(die, depotIndex, 12, player, messageManager);
        }

        /// <summary>
        /// Workers to turn the die into the field's die number; knowledge 9 gives one step free on
        /// City, 10 on River and Pasture, 11 on Castle, Knowledge and Mountain.
        /// </summary>
        public static int GetPlaceWorkerTileReq(int die, int fieldDieNumber, FieldColor fieldColor, Player player,
            IBVBMessageManager messageManager)
        {
            int freeStepKnowledge;
            switch (fieldColor)
            {
                case FieldColor.City:
                    freeStepKnowledge = 9;
                    break;
                case FieldColor.River:
                case FieldColor.Pasture:
                    freeStepKnowledge = 10;
                    break;
                default:
                    freeStepKnowledge = 11;
                    break;
            }
            return GetWorkersReq(die, fieldDieNumber, freeStepKnowledge, player, messageManager);
        }

        /// <summary>
        /// Workers to turn the die into the goods type.
        /// </summary>
        public static int GetGoodsWorkersReq(int die, int goodsType, Player player, IBVBMessageManager messageManager)
        {
            return GetWorkersReq(die, goodsType, -1, player, messageManager);
        }

        /// <summary>
        /// One worker a step round the ring of faces, the shorter way. The knowledge given, when
        /// held, takes one step off; knowledge 8 lets a worker move the die two steps. A null
        /// manager (an AI asking) is told of no knowledge used.
        /// </summary>
        private static int GetWorkersReq(int die, int target, int freeStepKnowledge, Player player,
            IBVBMessageManager messageManager)
        {
            int steps = Math.Abs(die - target);
            steps = Math.Min(steps, 6 - steps);
            if (steps > 0 && player.CollectedKnowledge.Contains(freeStepKnowledge))
            {
                steps--;
                if (messageManager != null)
                {
                    messageManager.DisplayUseKnowledge(player.Id, freeStepKnowledge);
                }
            }
            if (steps > 1 && player.CollectedKnowledge.Contains(8))
            {
                steps = (steps + 1) / 2;
                if (messageManager != null)
                {
                    messageManager.DisplayUseKnowledge(player.Id, 8);
                }
            }
            return steps;
        }

        #endregion

        #region Placement

        /// <summary>
        /// Refuses a field that is not reachable, not empty or of another colour; on City, a
        /// building type its region already holds is refused unless knowledge 1 is held.
        /// </summary>
        public static void CheckPlaceTile(int storageIndex, int targetField, Game game, Player player)
        {
            PlayerMap map = player.Map;
            Tile tile = game.AllTiles[player.TileIDsStorage[storageIndex]];
            if (!map.ReachableFieldIds.Contains(targetField))
            {
                throw new Exception("Field " + targetField + " is not reachable");
            }
            Field field = map.Fields[targetField];
            if (field.TileId != -1)
            {
                throw new Exception("Field " + targetField + " is not empty");
            }
            if (field.FieldColor != tile.Color)
            {
                throw new Exception("Can't place a " + tile.Color + " tile on a " + field.FieldColor + " field");
            }
            Region region = map.Regions[field.RegionId];
            if (field.FieldColor == FieldColor.City
                && !player.CollectedKnowledge.Contains(Knowledge.CanPlaceSameBuidlingsNextToEachOther)
                && region.FieldIds.Any(id => map.Fields[id].TileId != -1 && game.AllTiles[map.Fields[id].TileId].BuildingType == tile.BuildingType))
            {
                throw new Exception("The region already holds a " + tile.BuildingType);
            }
        }

        /// <summary>
        /// Puts the stored tile on the field once CheckPlaceTile accepts it. A filled region
        /// scores its size's points and the phase bonus; the first and second player to fill a
        /// colour earn its completion bonus. The tile's effect is queued on the round.
        /// </summary>
        public static void PlaceTile(int storageIndex, int targetField, Game game, Player player, int dieIndex,
            IBVBMessageManager messageManager)
        {
            PlayerMap map = player.Map;
            Tile tile = game.AllTiles[player.TileIDsStorage[storageIndex]];
            Field field = map.Fields[targetField];
            Region region = map.Regions[field.RegionId];
            field.TileId = tile.Id;
            field.PlacedRoundIndex = 5 * game.CurrentPhaseIndex + game.CurrentRoundIndex;
            map.FilledFields.bb |= BB7x7.SINGLE_SQUARE[targetField];
            UpdateReachableFields(map);
            region.NumberCompleted++;
            if (tile.Color == FieldColor.City)
            {
                player.BuildingAmount[(int) tile.BuildingType]++;
            }
            if (tile.Color == FieldColor.Pasture)
            {
                player.AnimalAmount[(int) tile.AnimalType] += tile.AnimalAmount;
            }
            messageManager.DisplayTilePlaced(player.Id, tile.Id, storageIndex, targetField, dieIndex);

            if (region.NumberCompleted == region.RegionSize)
            {
                region.ActualCompletionPoints = REGION_SIZE_SCORE[region.RegionSize] + PHASE_BONUS[game.CurrentPhaseIndex];
                player.Score += region.ActualCompletionPoints;
                messageManager.DisplayRegionCompleted(player.Id, region.FieldIds.Select(id => map.Fields[id].TileId).ToList(), region.Id);
                messageManager.DisplayEarnScore(player.Id, region.ActualCompletionPoints);
            }
            List<Guid> completers = game.CompletionBonuses[(int) field.FieldColor];
            if ((map.FieldColorBitBoards[(int) field.FieldColor].bb & ~map.FilledFields.bb) == 0 && completers.Count < 2)
            {
                completers.Add(player.Id);
                (completers.Count == 1 ? player.BigBonuses : player.SmallBonuses).Add(field.FieldColor);
                int bonus = CompletionBonus(game, completers.Count);
                player.Score += bonus;
                messageManager.DisplayCompletionBonusEarned(player.Id, field.FieldColor, completers.Count);
                messageManager.DisplayEarnScore(player.Id, bonus);
            }

            List<BVBActionBase> effects = game.RoundDescription.EnqueuedActions;
            switch (tile.Color)
            {
                case FieldColor.City:
                    effects.Add(new BuildingAction { BuildingType = tile.BuildingType, BuildingField = targetField });
                    break;
                case FieldColor.River:
                    // The ship moves first: a completed take of goods follows up only while
                    // nothing else is queued behind it.
                    effects.Add(new ShipUpgradeAction());
                    if (game.HasGoods())
                    {
                        effects.Add(new TakeGoodsAction { Limited = false, PreviousDepot = -1 });
                    }
                    break;
                case FieldColor.Castle:
                    effects.Add(new CastleAction { BuildingField = targetField });
                    break;
                case FieldColor.Pasture:
                    effects.Add(new PastureAction { AnimalType = tile.AnimalType, RegionId = field.RegionId });
                    break;
                case FieldColor.Mountain:
                    player.MineFields.Add(targetField);
                    break;
                case FieldColor.Knowledge:
                    player.CollectedKnowledge.Add(tile.KnowledgeType);
                    break;
            }
        }

        /// <summary>
        /// Takes back what PlaceTile changed on the board, the player and the completion bonuses;
        /// the caller restores the storage slot.
        /// </summary>
        public static void UndoPlaceTile(int storageIndex, int targetField, Game game, Player player, int dieIndex,
            IBVBMessageManager messageManager)
        {
            PlayerMap map = player.Map;
            Field field = map.Fields[targetField];
            Tile tile = game.AllTiles[field.TileId];
            Region region = map.Regions[field.RegionId];

            List<Guid> completers = game.CompletionBonuses[(int) field.FieldColor];
            if ((map.FieldColorBitBoards[(int) field.FieldColor].bb & ~map.FilledFields.bb) == 0 && completers.Contains(player.Id))
            {
                int rank = completers.IndexOf(player.Id) + 1;
                player.Score -= CompletionBonus(game, rank);
                (rank == 1 ? player.BigBonuses : player.SmallBonuses).Remove(field.FieldColor);
                completers.Remove(player.Id);
            }
            if (region.NumberCompleted == region.RegionSize)
            {
                player.Score -= region.ActualCompletionPoints;
                region.ActualCompletionPoints = 0;
            }

            region.NumberCompleted--;
            field.TileId = -1;
            field.PlacedRoundIndex = -1;
            map.FilledFields.bb &= ~BB7x7.SINGLE_SQUARE[targetField];
            UpdateReachableFields(map);
            switch (tile.Color)
            {
                case FieldColor.City:
                    player.BuildingAmount[(int) tile.BuildingType]--;
                    break;
                case FieldColor.Pasture:
                    player.AnimalAmount[(int) tile.AnimalType] -= tile.AnimalAmount;
                    break;
                case FieldColor.Mountain:
                    player.MineFields.Remove(targetField);
                    break;
                case FieldColor.Knowledge:
                    player.CollectedKnowledge.Remove(tile.KnowledgeType);
                    break;
            }
        }

        /// <summary>
        /// Reachable fields are the empty fields next to a filled one, in id order.
        /// </summary>
        private static void UpdateReachableFields(PlayerMap map)
        {
            map.ReachableFieldBB = new BB7x7(BB7x7.NeighboringEmpty(map.FilledFields));
            map.ReachableFieldIds = BB7x7.BBtoList(map.ReachableFieldBB);
        }

        /// <summary>
        /// The first to fill a colour earns the number of players plus 3, the second plus 1.
        /// </summary>
        private static int CompletionBonus(Game game, int rank)
        {
            return game.Players.Count + (rank == 1 ? 3 : 1);
        }

        #endregion
    }
}
