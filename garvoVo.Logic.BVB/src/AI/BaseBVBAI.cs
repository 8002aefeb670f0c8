/*
 * Builds the list of candidate moves a computer player may choose from at each decision stage, and
 * turns a chosen candidate back into a request. GetAppropriateActions dispatches on STAGE to one
 * generator, and the turn and castle-bonus generators share the Add* helpers, which append to one
 * list. Each candidate is an AIActionHolder holding a string identifier, an argument array and a
 * numeric Value built from the SORT_ constants. CallActualAction unpacks the arguments by
 * position, so each generator's argument order and boxed types must match its casts. A die of -1
 * means no die is used, so worker costs are neither checked nor charged.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using garvoVo.BaseLogic.AI;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Controller;

namespace garvoVo.Logic.BVB.AI
{
    public class BaseBVBAI
    {
        /// <summary>
        /// Base Values per kind of move: place 400, take 300, sell 200, worker 100. With no
        /// penalties, moves therefore fall in that numeric order.
        /// </summary>
        private static readonly int SORT_PLACE = 400;
        private static readonly int SORT_TAKE = 300;
        private static readonly int SORT_SELL = 200;
        private static readonly int SORT_WORKER = 100;
        /// <summary>
        /// These two are penalties: one per worker a move spends, and a larger one for overwriting
        /// a stored tile when no storage slot is free. Example: taking a tile that costs 2 workers
        /// into full storage gives 300 - 5000 - 2000 = -6700.
        /// </summary>
        private static readonly int SORT_USE_WORKER = -1000;
        private static readonly int SORT_REPLACE_TILE = -5000;

        /// <summary>
        /// Decision points the generators cover; GetAppropriateActions maps each value to exactly
        /// one generator.
        /// </summary>
        public enum STAGE
        {
            CastleBonus = 0,
            InitialCastle,
            EndTurn,
            PlaceFreely,
            PlayerTurn,
            IgnoreGoods,
            SellFreely,
            TakeGoods,
            TakeFreely,
            ThrowDice
        }

        /// <summary>
        /// Only the parameters the chosen stage needs are read, and the rest are ignored. A STAGE
        /// value without a case throws.
        /// </summary>
        public static List<AIActionHolder> GetAppropriateActions(Guid playerId, Game game, STAGE stage, int depotIndex, int amountToIgnore, int optionalBoardId, List<FieldColor> allowedColors, bool limited, int dieAmount, ActionLimiter limiter)
        {
            switch (stage)
            {
                case STAGE.CastleBonus:
                    return GetAllCastleBonusActionActions(playerId, game, limiter);
                case STAGE.EndTurn:
                    return GetAllEndTurnActions(playerId, game);
                case STAGE.InitialCastle:
                    return GetAllChooseMapPlaceCastleActions(playerId, optionalBoardId, game);
                case STAGE.IgnoreGoods:
                    return GetAllSelectGoodsToIgnoreActions(playerId, depotIndex, amountToIgnore, game);
                case STAGE.PlaceFreely:
                    return GetAllPlaceTileFreelyActions(playerId, game);
                case STAGE.PlayerTurn:
                    return GetAllPlayerTurnActions(playerId, game, limiter);
                case STAGE.SellFreely:
                    return GetAllSellGoodsFreelyActions(playerId, game);
                case STAGE.TakeFreely:
                    return GetAllTakeTileFreelyActions(playerId, allowedColors, game);
                case STAGE.TakeGoods:
                    return GetAllTakeGoodsActions(playerId, limited, depotIndex, game);
                case STAGE.ThrowDice:
                    return GetAllThrowDiceActions(playerId, dieAmount, game);
                default:
                    throw new System.Exception("Unknown action stage");
            }
        }

        /// <summary>
        /// Bonus actions are not tied to a die, so -1 is passed as both die and die index. Depots
        /// are then not limited, no worker cost is checked and Values carry no worker penalty.
        /// </summary>
        public static List<AIActionHolder> GetAllCastleBonusActionActions(Guid playerId, Game game, ActionLimiter limiter)
        {
            var allactions = new List<AIActionHolder>();
            var player = game.Players[playerId];
            AddAllTakeTileAction(player, game, allactions, -1, -1, limiter);
            AddAllPlaceTileActions(player, game, allactions, -1, -1);
            AddAllSellGoodActions(player, game, allactions, -1, -1);
            // Taking a worker is offered while the player has fewer than 3, and always when
            // nothing else was added, so the list is never empty.
            if (player.Workers < 3 || allactions.Count == 0) allactions.Add(new AIActionHolder { ActionIdentifier = "TakeWorker", Arguments = new object[] { -1 }, Value = SORT_WORKER });
            return allactions;
        }

        /// <summary>
        /// Map 1 is treated as the standard board and optionalboardid as the alternative; the bool
        /// argument is true for the alternative. One candidate is built per castle field of each
        /// board offered.
        /// </summary>
        public static List<AIActionHolder> GetAllChooseMapPlaceCastleActions(Guid playerId, int optionalboardid, Game game)
        {
            var allactions = new List<AIActionHolder>();
            var playerStandardMap = GameComponentController.CreateMap(1);
            var playerNotStandardMap = GameComponentController.CreateMap(optionalboardid);
            // With a random map setup the standard board is not offered, which leaves only the
            // castle fields of the alternative board.
            if (game.SetupRule != SetupRule.RandomSetMap)
            {
                foreach (var fieldid in playerStandardMap.FieldColorIds[(int)FieldColor.Castle])
                {
                    allactions.Add(new AIActionHolder { ActionIdentifier = "RequestMapChoiceAndPlaceCastle", Arguments = new object[] { false, fieldid } });
                }
            }
            foreach (var fieldid in playerNotStandardMap.FieldColorIds[(int)FieldColor.Castle])
            {
                allactions.Add(new AIActionHolder { ActionIdentifier = "RequestMapChoiceAndPlaceCastle", Arguments = new object[] { true, fieldid } }); 
            }
            return allactions;
        }

        /// <summary>
        /// EndTurn is appended last and unconditionally, so this list always has at least one entry
        /// besides any buy options.
        /// </summary>
        public static List<AIActionHolder> GetAllEndTurnActions(Guid playerId, Game game)
        {
            var allactions = new List<AIActionHolder>();
            var player = game.Players[playerId];
            GetBuyActions(game, player, allactions);
            allactions.Add(new AIActionHolder { ActionIdentifier = "EndTurn" });
            return allactions;
        }

        /// <summary>
        /// Arguments are a single list {storage slot, field id}, sent through
        /// RequestCompleteIntegerList. Filtering matches AddAllPlaceTileActions but has no die, so
        /// no worker cost applies and no Value is set here.
        /// </summary>
        public static List<AIActionHolder> GetAllPlaceTileFreelyActions(Guid playerId, Game game)
        {
            var allactions = new List<AIActionHolder>();
            var player = game.Players[playerId];
            for (int i = 0; i < 3; i++)
            {
                if (player.TileIDsStorage[i] != -1)
                {
                    var tile = game.AllTiles[player.TileIDsStorage[i]];
                    foreach (var fieldid in player.Map.ReachableFieldIds)
                    {
                        var field = player.Map.Fields[fieldid];
                        if (field.FieldColor == tile.Color)
                        {
                            // Unless the player holds the knowledge that lifts the rule, a city
                            // tile may not join a region that already holds a tile of the same
                            // building type, and such fields are skipped.
                            if (field.FieldColor == FieldColor.City && !player.CollectedKnowledge.Contains(Knowledge.CanPlaceSameBuidlingsNextToEachOther))
                            {
                                var region = player.Map.Regions[field.RegionId];
                                var btype = tile.BuildingType;
                                var noSameBuilding = true;
                                foreach (int id in region.FieldIds)
                                {
                                    if (player.Map.Fields[id].TileId != -1
                                        && game.AllTiles[player.Map.Fields[id].TileId].BuildingType == btype)
                                    { 
                                        noSameBuilding = false;
                                        break;
                                    }
                                }
                                if (!noSameBuilding) continue;
                            }
                            allactions.Add(new AIActionHolder { ActionIdentifier = "RequestCompleteIntegerList", Arguments = new object[] { new List<int> { i, field.Id } } });
                        }
                    }
                }
            }
            return allactions;
        }

        /// <summary>
        /// Only the first two dice are examined, each only while still available. Every candidate
        /// records the index of the die it would use.
        /// </summary>
        public static List<AIActionHolder> GetAllPlayerTurnActions(Guid playerId, Game game, ActionLimiter limiter)
        {
            var allactions = new List<AIActionHolder>();
            var player = game.Players[playerId];
            for (int i = 0; i < 2; i++)
            {
                if (player.DiceAvailable[i])
                {
                    int die = player.Dice[i];
                    AddAllTakeTileAction(player, game, allactions, die, i, limiter);
                    AddAllPlaceTileActions(player, game, allactions, die, i);
                    AddAllSellGoodActions(player, game, allactions, die, i);
                    // When the second die is handled, allactions.Count includes everything added
                    // so far, including the first die's options.
                    if (player.Workers < 3 || allactions.Count == 0) allactions.Add(new AIActionHolder { ActionIdentifier = "TakeWorker", Arguments = new object[] { i }, Value = SORT_WORKER });
                }
            }
            GetBuyActions(game, player, allactions);
            return allactions;
        }

        /// <summary>
        /// Buy options need at least 2 silverlings and UsedSilverlings unset. The tile goes into
        /// the first free storage slot; when storage is full, one option per slot is made with the
        /// replacement penalty.
        /// </summary>
        private static void GetBuyActions(Game game, Player player, List<AIActionHolder> allactions)
        {
            int freestoragespot = -1;
            for (int i = 0; i < 3; i++)
            {
                if (player.TileIDsStorage[i] == -1)
                {
                    freestoragespot = i;
                    break;
                }
            }
            // With full storage, buying is allowed only from phase index 4 on; before that nothing
            // is added.
            if (freestoragespot == -1 && game.CurrentPhaseIndex < 4) return;
            int numplayers = game.PlayerGuidsSorted.Count;
            if (!player.UsedSilverlings && player.Silverlings >= 2)
            {
                for (int d = 0; d < game.CentralDepot.TileIDs.Length; d++)
                {
                    if (game.CentralDepot.TileIDs[d] != -1)
                    {
                        if (freestoragespot >= 0)
                        {
                            // Arguments: tile id, storage slot, depot -1 to mark the central
                            // depot, and the position within it.
                            allactions.Add(new AIActionHolder { ActionIdentifier = "BuyTile", Arguments = new object[] { game.CentralDepot.TileIDs[d], freestoragespot, -1, d}, Value = SORT_TAKE });
                        }
                        else
                        {
                            for (int pl = 0; pl < 3; pl++) allactions.Add(new AIActionHolder { ActionIdentifier = "BuyTile", Arguments = new object[] { game.CentralDepot.TileIDs[d], pl, -1, d }, Value = SORT_TAKE + SORT_REPLACE_TILE });
                        }
                    }
                }
                // Holders of this knowledge may also buy from the six tile depots, each read at
                // positions 0 up to the player count.
                if (player.CollectedKnowledge.Contains(Knowledge.AccessCastleDepot)) 
                {
                    for (int dd = 0; dd < 6; dd++)
                    {
                        for (int p = 0; p < numplayers; p++)
                        {
                            if (game.TileDepots[dd].TileIDs[p] != -1)
                            {
                                if (freestoragespot >= 0)
                                {
                                    allactions.Add(new AIActionHolder { ActionIdentifier = "BuyTile", Arguments = new object[] { game.TileDepots[dd].TileIDs[p], freestoragespot, dd, p }, Value = SORT_TAKE });
                                }
                                else
                                {
                                    for (int pl = 0; pl < 3; pl++) allactions.Add(new AIActionHolder { ActionIdentifier = "BuyTile", Arguments = new object[] { game.TileDepots[dd].TileIDs[p], pl, dd, p }, Value = SORT_TAKE + SORT_REPLACE_TILE });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One candidate is made per occupied goods slot (type not -1); the argument is the slot
        /// index.
        /// </summary>
        public static List<AIActionHolder> GetAllSellGoodsFreelyActions(Guid playerId, Game game)
        {
            var allactions = new List<AIActionHolder>();
            var player = game.Players[playerId];
            for (int i = 0; i < 3; i++)
            {
                if (player.TradegoodsTypes[i] != -1)
                {
                    allactions.Add(new AIActionHolder { ActionIdentifier = "RequestCompleteInteger", Arguments = new object[] { i } });
                }
            }
            return allactions;
        }

        /// <summary>
        /// Arguments are one list {depot, tile id, storage slot, position}, and only tiles whose
        /// colour is in allowedColors qualify. Unlike the die-driven take, no phase check applies:
        /// full storage always yields one replacement option per slot.
        /// </summary>
        public static List<AIActionHolder> GetAllTakeTileFreelyActions(Guid playerId, List<FieldColor> allowedColors, Game game)
        {
            var numplayers = game.PlayerGuidsSorted.Count;
            var allactions = new List<AIActionHolder>();
            var player = game.Players[playerId];
            int freestoragespot = -1;
            for (int i = 0; i < 3; i++)
            {
                if (player.TileIDsStorage[i] == -1)
                {
                    freestoragespot = i;
                    break;
                }
            }
            for (int d = 0; d < 6; d++)
            {
                for (int p = 0; p < numplayers; p++)
                {
                    if (game.TileDepots[d].TileIDs[p] != -1 && allowedColors.Contains(game.AllTiles[game.TileDepots[d].TileIDs[p]].Color))
                    {
                        if (freestoragespot >= 0)
                        {
                            allactions.Add(new AIActionHolder
                            {
                                ActionIdentifier = "RequestCompleteIntegerList",
                                Arguments = new object[] { new List<int> { d, game.TileDepots[d].TileIDs[p], freestoragespot, p } }
                            });
                        }
                        else
                        {
                            for (int pl = 0; pl < 3; pl++) allactions.Add(new AIActionHolder
                            {
                                ActionIdentifier = "RequestCompleteIntegerList",
                                Arguments = new object[] { new List<int> { d, game.TileDepots[d].TileIDs[p], pl, p } }
                            });
                        }
                    }
                }
            }
            return allactions;
        }

        /// <summary>
        /// Lists every combination of values 0 to 5: 36 pairs when dieamount is below 3, otherwise
        /// 216 triples. Arguments is a List&lt;int&gt;[] rather than object[], but array covariance
        /// still lets CallActualAction cast it to object[].
        /// </summary>
        public static List<AIActionHolder> GetAllThrowDiceActions(Guid playerId, int dieamount, Game game)
        {
            var allactions = new List<AIActionHolder>();
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (dieamount < 3)
                    {
                        allactions.Add(new AIActionHolder { ActionIdentifier = "RequestCompleteIntegerList", Arguments = new List<int>[] { new List<int> { i, j } } });
                    }
                    else
                    {
                        for (int h = 0; h < 6; h++)
                        {
                            allactions.Add(new AIActionHolder { ActionIdentifier = "RequestCompleteIntegerList", Arguments = new List<int>[] { new List<int> { i, j, h } } });
                        }
                    }
                }
            }
            return allactions;
        }

        /// <summary>
        /// Appends take-tile candidates from the six tile depots, one per occupied position below
        /// the player count.
        /// </summary>
        public static void AddAllTakeTileAction(Player player, Game game, List<AIActionHolder> allactions, int die, int dieIndex, ActionLimiter limiter)
        {
            int freestoragespot = -1;
            for (int i = 0; i < 3; i++)
            {
                if (player.TileIDsStorage[i] == -1)
                {
                    freestoragespot = i;
                    break;
                }
            }
            // Same storage rule as buying: with all three slots full, taking is possible only from
            // phase index 4 on, and then each slot becomes a replacement option.
            if (freestoragespot == -1 && game.CurrentPhaseIndex < 4) return;
            // For a die-driven take, once limiter.tookDepot is set, depots below it are skipped.
            // Example: tookDepot 2 with die 4 scans depots 2 to 5, while a die of -1 always scans
            // from 0.
            int startIndex = limiter.tookDepot < 0 || die < 0 ? 0 : limiter.tookDepot;
            int numplayers = game.PlayerGuidsSorted.Count;
            for (int j = startIndex; j < 6; j++)
            {
                int workers = 0;
                // Workers needed to take from depot j with this die; a depot costing more than the
                // player holds is skipped entirely.
                if (die >= 0) workers = GameComponentController.GetTakeTileWorkersReq(die, j, player, null);
                if (die < 0 || player.Workers >= workers)
                {
                    for (int k = 0; k < numplayers; k++)
                    {
                        if (game.TileDepots[j].TileIDs[k] != -1)
                        {
                            if (freestoragespot >= 0)
                            {
                                // Arguments: die index, depot, tile id, storage slot, position.
                                // Example: a cost of one worker gives Value 300 - 1000 = -700.
                                allactions.Add(new AIActionHolder { ActionIdentifier = "RequestTakeTile", Arguments = new object[] { dieIndex, j, game.TileDepots[j].TileIDs[k], freestoragespot, k }, Value = SORT_TAKE + (workers * SORT_USE_WORKER) });
                            }
                            else
                            {
                                for (int pl = 0; pl < 3; pl++)
                                    allactions.Add(new AIActionHolder { ActionIdentifier = "RequestTakeTile", Arguments = new object[] { dieIndex, j, game.TileDepots[j].TileIDs[k], pl, k }, Value = SORT_TAKE + SORT_REPLACE_TILE + (workers * SORT_USE_WORKER) });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends placement candidates for each stored tile on each reachable field of the same
        /// colour, using the same city building rule as the free placement.
        /// </summary>
        public static void AddAllPlaceTileActions(Player player, Game game, List<AIActionHolder> allactions, int die, int dieIndex)
        {
            for (int i = 0; i < 3; i++)
            {
                if (player.TileIDsStorage[i] != -1)
                {
                    var tile = game.AllTiles[player.TileIDsStorage[i]];
                    foreach (var fieldid in player.Map.ReachableFieldIds)
                    {
                        var field = player.Map.Fields[fieldid];
                        if (field.FieldColor == tile.Color)
                        {
                            if (field.FieldColor == FieldColor.City && !player.CollectedKnowledge.Contains(Knowledge.CanPlaceSameBuidlingsNextToEachOther))
                            {
                                var region = player.Map.Regions[field.RegionId];
                                var btype = tile.BuildingType;
                                var noSameBuilding = true;
                                foreach (int id in region.FieldIds)
                                {
                                    if (player.Map.Fields[id].TileId != -1
                                        && game.AllTiles[player.Map.Fields[id].TileId].BuildingType == btype)
                                    {
                                        noSameBuilding = false;
                                        break;
                                    }
                                }
                                if (!noSameBuilding) continue;
                            }
                            int workers = 0;
                            // The worker cost depends on the die and the field's DieNumber, and
                            // fields costing more workers than the player has are left out.
                            // Arguments are die index, storage slot and field id. Example: a cost
                            // of 1 gives Value 400 - 1000 = -600.
                            if (die >= 0) workers = GameComponentController.GetPlaceWorkerTileReq(die, field.DieNumber, field.FieldColor, player, null);
                            if (die < 0 || player.Workers >= workers)
                            {
                                allactions.Add(new AIActionHolder { ActionIdentifier = "RequestPlaceTile", Arguments = new object[] { dieIndex, i, field.Id }, Value = SORT_PLACE + (workers * SORT_USE_WORKER) });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one sell candidate per occupied goods slot the player can afford in workers.
        /// Value is always 200: unlike take and place, no worker penalty is applied even when
        /// workers are needed.
        /// </summary>
        public static void AddAllSellGoodActions(Player player, Game game, List<AIActionHolder> allactions, int die, int dieIndex)
        {
            for (int i = 0; i < 3; i++)
            {
                if (player.TradegoodsTypes[i] != -1)
                {
                    if (die < 0 || player.Workers >= GameComponentController.GetGoodsWorkersReq(die, player.TradegoodsTypes[i], player, null))
                    {
                        allactions.Add(new AIActionHolder { ActionIdentifier = "RequestSellGoods", Arguments = new object[] { dieIndex, i }, Value = SORT_SELL });
                    }
                }
            }
        }

        /// <summary>
        /// Maps the identifier to its IBVBMessageManager request. Arguments is cast to object[],
        /// and each element is unboxed to the exact type the generator boxed (int, bool or
        /// List&lt;int&gt;). A holder with other types or fewer elements throws a cast or index
        /// exception, and unknown identifiers throw.
        /// </summary>
        public static void CallActualAction(Guid playerId, AIActionHolder actionHolder, IBVBMessageManager messageManager)
        {
            switch (actionHolder.ActionIdentifier)
            {
                case "EndTurn":
                    messageManager.RequestEndTurn(playerId);
                    break;
                case "RequestCompleteIntegerList":
                    messageManager.RequestCompleteIntegerList(playerId, (List<int>)((object[])actionHolder.Arguments)[0]);
                    break;
                case "RequestMapChoiceAndPlaceCastle":
                    messageManager.RequestMapChoiceAndPlaceCastle(playerId, (bool)((object[])actionHolder.Arguments)[0], (int)((object[])actionHolder.Arguments)[1]);
                    break;
                case "RequestTakeTile":
                    messageManager.RequestTakeTile(playerId, (int)((object[])actionHolder.Arguments)[0], (int)((object[])actionHolder.Arguments)[1], (int)((object[])actionHolder.Arguments)[2], (int)((object[])actionHolder.Arguments)[3], (int)((object[])actionHolder.Arguments)[4]);
                    break;
                case "RequestPlaceTile":
                    messageManager.RequestPlaceTile(playerId, (int)((object[])actionHolder.Arguments)[0], (int)((object[])actionHolder.Arguments)[1], (int)((object[])actionHolder.Arguments)[2]);
                    break;
                case "RequestSellGoods":
                    messageManager.RequestSellGoods(playerId, (int)((object[])actionHolder.Arguments)[0], (int)((object[])actionHolder.Arguments)[1]);
                    break;
                case "BuyTile":
                    messageManager.RequestBuyTile(playerId, (int)((object[])actionHolder.Arguments)[0], (int)((object[])actionHolder.Arguments)[1], (int)((object[])actionHolder.Arguments)[2], (int)((object[])actionHolder.Arguments)[3]);
                    break;
                case "TakeWorker":
                    messageManager.RequestTakeWorker(playerId, (int)((object[])actionHolder.Arguments)[0]);
                    break;
                case "RequestCompleteInteger":
                    messageManager.RequestCompleteInteger(playerId, (int)((object[])actionHolder.Arguments)[0]);
                    break;
                default:
                    throw new System.Exception("Don't know ActionIdentifier: " + actionHolder.ActionIdentifier);
            }
        }

        /// <summary>
        /// Returns a single candidate, the list of goods types to ignore from depot depotIndex.
        /// </summary>
        public static List<AIActionHolder> GetAllSelectGoodsToIgnoreActions(Guid playerId, int depotIndex, int amountToIgnore, Game game)
        {
            var allactions = new List<AIActionHolder>();
            var allowedTypes = new List<int>();
            var playerGoodTypes = game.Players[playerId].TradegoodsTypes.ToList();
            // Candidate types are those from 0 to 5 that are present in the depot and not already
            // held by the player.
            for (int i = 0; i < 6; i++)
            {
                if (game.GoodsDepots[depotIndex, i] > 0 && !playerGoodTypes.Contains(i))
                {
                    allowedTypes.Add(i);
                }
            }
            var ignorearray = new List<int>();
            // Greedy selection: each round picks the remaining type with the smallest count (the
            // earliest type on ties) and then removes it. Example: counts type 0=2, 3=1, 5=1 with
            // amount 2 give [3, 5]. If candidates run out, or every remaining count is 100 or
            // more, -1 is added.
            for (int j = 0; j < amountToIgnore; j++)
            { 
                var minamount = 100;
                var mingood = -1;
                for (int k = 0; k < allowedTypes.Count; k++)
                { 
                    if (game.GoodsDepots[depotIndex, allowedTypes[k]] < minamount)
                    {
                        minamount = game.GoodsDepots[depotIndex, allowedTypes[k]];
                        mingood = allowedTypes[k];
                    }
                }
                ignorearray.Add(mingood);
                allowedTypes.Remove(mingood);
            }
            allactions.Add(new AIActionHolder
            {
                ActionIdentifier = "RequestCompleteIntegerList",
                Arguments = new object[] { ignorearray }
            });
            return allactions;
        }

        /// <summary>
        /// One candidate is made per depot that has goods; the argument is the depot index.
        /// </summary>
        public static List<AIActionHolder> GetAllTakeGoodsActions(Guid playerId, bool limited, int previousdepot, Game game)
        {
            var allactions = new List<AIActionHolder>();
            for (int i = 0; i < 6; i++)
            {
                if (game.HasGoods(i))
                {
                    if (limited)
                    {
                        // With limited set, only depots next to previousdepot on a ring of six
                        // qualify: a difference of ±1, or ±5 for the wrap between 0 and 5.
                        // Example: previousdepot 0 allows 1 and 5, and the previous depot itself
                        // is excluded.
                        if (i - previousdepot != -1 && i - previousdepot != 1 && i - previousdepot != -5 && i - previousdepot != 5)
                        {
                            continue;
                        }
                    }
                    allactions.Add(new AIActionHolder
                    {
                        ActionIdentifier = "RequestCompleteInteger",
                        Arguments = new object[] { i }
                    });
                }
            }
            return allactions;
        }
    }
}
