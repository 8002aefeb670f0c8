/*
 * Mostly static entry points that check a player request against the game's phase, the players the
 * game is awaiting and any pending action, then hand a matching action object to ActionController
 * to check and run. CreateNewGame builds the whole initial Game from a seed, and StartGame then
 * sets turn-time quotas and runs the start action. Replies to a pending action are written into
 * RoundDescription before ActionController.CompleteAction is called. Surrender, AITakeOver and
 * EndPhase end the match or hand a seat to the AI, and EndPhase turns final scores into a victory
 * order and a rank per player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;

namespace garvoVo.Logic.BVB.Controller
{
    public class GameLogicController : GameLogicControllerBase<Game, Player, Statistics>
    {

        /// <summary>
        /// A dummy message manager is used when none is supplied. The manager is then cast to
        /// IBVBMessageManager, so a manager of another kind throws InvalidCastException. The start
        /// action runs for the first player in PlayerGuidsSorted, so that list must not be empty.
        /// </summary>
        public override void StartGame(Game game, IMessageManagerBase messageManager)
        {
            if (messageManager == null)
                messageManager = new BVBDummyMessageManager();

            foreach (var playerId in game.PlayerGuidsSorted)
                TurnTimeHelper.SetPlayerTimeQuota(game, playerId);

            ActionController.CheckAndExecuteAction(new StartGameAction(), game, game.Players[game.PlayerGuidsSorted[0]], (IBVBMessageManager) messageManager);
        }

        /// <summary>
        /// Only a player listed in AwaitingEndTurnFromPlayers may end the turn, and only when no
        /// actions are left queued in RoundDescription; otherwise an exception is thrown before
        /// anything changes.
        /// </summary>
        public static void RequestEndTurn(Game game, Guid playerId, IBVBMessageManager messageManager)
        {
            if (!game.AwaitingEndTurnFromPlayers.Contains(playerId))
                throw new Exception("Not expecting endturn from this player: " + playerId);
            if (game.RoundDescription.EnqueuedActions.Count > 0)
                throw new Exception("Shouldn't be any pending actions!");
            ActionController.CheckAndExecuteAction(new EndTurnAction(), game, game.Players[playerId], messageManager);
        }

        /// <summary>
        /// Builds a fresh game in StartPhase with phase and round indices at -1. Players are added
        /// in the order of sortedPlayerNamePairs, which becomes PlayerGuidsSorted and so decides
        /// which player StartGame runs the start action for.
        /// </summary>
        public static Game CreateNewGame(GameType gameType, Guid gameId, int turnTimeInMinutes, List<PlayerIdNamePic> sortedPlayerNamePairs, SetupRule setupRule, int randomSeed)
        {
            var game = new Game
            {
                Id = gameId,
                MetaGameInfos = new MetaGameInfos
                {
                    GameType = gameType,
                    TimeForTurn = new TimeSpan(0, turnTimeInMinutes, 0),
                    GameStartDate = DateTime.UtcNow,
                },
                TurnSteps = new List<TurnStep>(),
                Players = new Dictionary<Guid, Player>(),
                PlayerGuidsSorted = new List<Guid>(),
                RoundDescription = new ActiveRoundDescription(),
                AwaitingInputFromPlayers = new List<Guid>(),
                AllTiles = GameComponentController.CreateAllTiles(),
                AwaitingEndTurnFromPlayers = new List<Guid>(),
                CentralDepot = new TileDepot { TileIDs = new[] { -1, -1, -1, -1, -1, -1, -1, -1 }, HasColor = new bool[6] },
                CompletionBonuses = new List<Guid>[6],
                GamePhase = GamePhase.StartPhase,
                GoodsDepots = new int[6, 6],
                PhaseGoods = new int[5, 5],
                RoundGoods = new int[5],
                GoodsLeft = new int[6],
                ShipTrack = new List<Guid>[7],
                TileDepots = new TileDepot[6],
                TurnOrder = new List<Guid>(),
                SetupRule = setupRule,
                RandGenerator = new CoreClrRandom(randomSeed),
                PlayerOrder = new List<Guid>(),
                CurrentPhaseIndex = -1,
                CurrentRoundIndex = -1,
                RandomSeed = randomSeed,
                UndoActionsBase = new List<ActionBase>()
            };


            // Every player's first due time is the current UTC time plus the turn length, read
            // again here, so it can differ slightly from GameStartDate. ToDictionary throws
            // ArgumentException if two entries share an Id, before any player is created.
            game.MetaGameInfos.PlayerDueTimes = sortedPlayerNamePairs.Select(pic => pic.Id).ToDictionary(guid => guid, guid => DateTime.UtcNow + game.MetaGameInfos.TimeForTurn);

            // All four pools get the same seeded generator, so any draws they make follow this
            // call order; reordering the calls changes the pools a given seed produces.
            game.BlackTilePool = GameComponentController.CreateBlackTilePool(game.RandGenerator);
            game.PastureTilePool = GameComponentController.CreatePastureTilePool(game.RandGenerator);
            game.BuildingTilePool = GameComponentController.CreateBuildingTilePool(game.RandGenerator);
            game.KnowledgeTilePool = GameComponentController.CreateKnowledgeTilePool(game.RandGenerator);

            // Arrays of lists start with null elements, so each slot gets an empty list here
            // before any code adds to it.
            for (int i = 0; i < game.CompletionBonuses.Length; i++)
                game.CompletionBonuses[i] = new List<Guid>();
            for (int i = 0; i < game.ShipTrack.Length; i++)
                game.ShipTrack[i] = new List<Guid>();
            // Each of the six tile depots gets four slots set to -1, like the eight central-depot
            // slots above, plus one HasColor flag for each index 0 to 5.
            for (int i = 0; i < game.TileDepots.Length; i++)
                game.TileDepots[i] = new TileDepot { TileIDs = new[] { -1, -1, -1, -1 }, HasColor = new bool[6] };
            // Each of the six goods types starts with a count of 7.
            for (int i = 0; i < game.GoodsLeft.Length; i++)
                game.GoodsLeft[i] = 7;

            // One TurnStep exists before any move is made.
            game.TurnSteps.Add(new TurnStep());
            foreach (var playerIdNamePair in sortedPlayerNamePairs)
            {
                var playerId =  playerIdNamePair.Id;
                // Players are keyed by their given Id and appended to PlayerGuidsSorted in input
                // order.
                game.Players[playerId] = PlayerController.CreatePlayer(playerIdNamePair.Name, playerId);
                game.Players[playerId].ImageUrl = playerIdNamePair.ImageUrl;
                game.PlayerGuidsSorted.Add(playerId);
            }
            
            // The Zobrist object is built last, from the finished game, once every player, pool
            // and array above is in place.
            game.Zobrist = new Zobrist(game);
            return game;
        }

        /// <summary>
        /// Marks the player as AI and dropped out, then counts players who have not dropped out;
        /// the count goes by DroppedOut, whereas AITakeOver counts by IsAI.
        /// </summary>
        public static void Surrender(Game data, Guid surrenderid, IBVBMessageManager messageManager)
        {
            data.Players[surrenderid].IsAI = true;
            data.Players[surrenderid].DroppedOut = true;

            var humanPlayers = 0;
            var aiPlayers = 0;
            // Example: in a three-player match the first surrender leaves two active players and
            // the AI takes the seat; a second surrender leaves one, and the match ends.
            foreach (var player in data.Players)
            {
                if(!player.Value.DroppedOut)
                    humanPlayers++;
                else
                    aiPlayers++;
            }
            // The match ends once fewer than two players remain in it, or when the match is
            // AI-only. Otherwise the AI takes over the surrendered seat.
            if(humanPlayers<=1 || data.MetaGameInfos.GameType==GameType.AIOnly)
                EndPhase(data, messageManager);
            else
                messageManager.DisplayAITakeover(surrenderid);
        }

        /// <summary>
        /// Players who dropped out score -1 instead of being scored. Scores are sorted highest
        /// first for DisplayVictory; List.Sort is not stable, so the order among tied players is
        /// not fixed.
        /// </summary>
        public static void EndPhase(Game game, IBVBMessageManager messageManager)
        {
            game.GamePhase = GamePhase.EndPhase;
            game.MetaGameInfos.GameEnded = true;
            var scores = new Dictionary<Guid, float>();
            foreach (var player in game.Players.Values)
            {
                if (player.DroppedOut)
                    scores[player.Id] = -1;
                else
                    scores[player.Id] = player.ScorePlayer(game);
            }
            var sortedByValueList = scores.ToList();
            sortedByValueList.Sort((pair1, pair2) => pair2.Value.CompareTo(pair1.Value));
            var ret = new List<Guid>();
            foreach (var pair in sortedByValueList)
                ret.Add(pair.Key);
            messageManager.DisplayVictory(ret);

            // The reversed list runs lowest score first, which CalculateEloPosition needs so that
            // a larger rank means a better finish.
            var eloSortedByValueList = sortedByValueList.AsEnumerable().Reverse().ToList();
            game.MetaGameInfos.PlayerIdRankDictionary = CalculateEloPosition(eloSortedByValueList);
        }

        /// <summary>
        /// Walks scores in ascending order, raising the rank only when a score is strictly higher
        /// than the one before, so ties share a rank. Example: scores 10, 7, 7 and -1 arrive as -1,
        /// 7, 7, 10 and get ranks 0, 1, 1, 2. An empty list throws at First().
        /// </summary>
        private static Dictionary<Guid, int> CalculateEloPosition(List<KeyValuePair<Guid, float>> points)
        {
            var retDictionary = new Dictionary<Guid, int>();
            var rank = 0;
            var lastPointValue = points.First().Value;
            foreach (var eloTuple in points)
            {
                if (eloTuple.Value > lastPointValue)
                    rank++;
                lastPointValue = eloTuple.Value;

                retDictionary[eloTuple.Key] = rank;
            }

            return retDictionary;
        }

        /// <summary>
        /// Only valid in ChooseMapPlaceCastle and only for a player the game is awaiting input
        /// from; the map choice and field index are passed to the action as given.
        /// </summary>
        public static void RequestMapChoiceAndPlaceCastle(Game game, Guid playerId, IBVBMessageManager messageManager, bool specialMap, int castleFieldIndex)
        {
            if (game.GamePhase != GamePhase.ChooseMapPlaceCastle)
            {
                throw new Exception("Wrong phase");
            }
            if (!game.AwaitingInputFromPlayers.Contains(playerId))
                throw new Exception("Wrong player");

            ActionController.CheckAndExecuteAction(new MapChoiceAndPlaceCastleAction
            {
                SpecialMap = specialMap,
                CastleFieldIndex = castleFieldIndex,
            }, game, game.Players[playerId], messageManager);
        }

        /// <summary>
        /// Once the game is in EndPhase, late replies are dropped silently instead of throwing.
        /// Otherwise the player must be awaited, an action must be pending, and that action must
        /// expect a Bool reply.
        /// </summary>
        public static void RequestCompleteBoolean(Game game, Guid playerId, IBVBMessageManager messageManager, bool boolean)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;
            if (!game.AwaitingInputFromPlayers.Contains(playerId))
                throw new Exception("Wrong player");

            if (game.RoundDescription.ActionToComplete == null)
            {
                throw new Exception("RequestCompleteBoolean: No action to complete");
            }
            if (game.RoundDescription.ReplyType != ReplyType.Bool)
            {
                throw new Exception("Not expecting Boolean reply but " + game.RoundDescription.ReplyType);
            }

            // The reply is stored on RoundDescription before CompleteAction runs, so it is in
            // place when the pending action is completed.
            game.RoundDescription.BooleanReply = boolean;
            ActionController.CompleteAction(game, game.Players[playerId], messageManager);
        }

        /// <summary>
        /// Same checks as RequestCompleteBoolean, for a pending action that expects an integer
        /// list.
        /// </summary>
        public static void RequestCompleteIntegerList(Game game, Guid playerId, IBVBMessageManager messageManager, List<int> integerList)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;
            if (!game.AwaitingInputFromPlayers.Contains(playerId))
                throw new Exception("Wrong player");

            if (game.RoundDescription.ActionToComplete == null)
            {
                throw new Exception("RequestCompleteIntegerList: No action to complete");
            }
            if (game.RoundDescription.ReplyType != ReplyType.IntegerList)
            {
                throw new Exception("Not expecting IntegerList reply but " + game.RoundDescription.ReplyType);
            }

            // The list is copied, so later changes to the caller's list do not reach the stored
            // reply; a null list throws ArgumentNullException here.
            game.RoundDescription.IntegerListReply = new List<int>(integerList);
            ActionController.CompleteAction(game, game.Players[playerId], messageManager);
        }

        /// <summary>
        /// Does nothing once the game has ended. Unlike Surrender, the match ends when fewer than
        /// two players are not AI, counted by IsAI, and no takeover message is sent.
        /// </summary>
        public static void AITakeOver(Game game, Guid userId, IBVBMessageManager mm)
        {
            if (game.MetaGameInfos.GameEnded) return;
            game.Players[userId].IsAI = true;
            game.Players[userId].DroppedOut = true;
            game.Players[userId].ImageUrl = "ai_2";
            var nonaicount = game.Players.Values.Count(player => !player.IsAI);
            if (nonaicount < 2 || game.MetaGameInfos.GameType == GameType.AIOnly)
            {
                EndPhase(game, mm);
            }
        }

        /// <summary>
        /// The tile, placement, goods and worker requests share these checks: PlayerTurn phase, an
        /// awaited player, and no pending action unless the pending one is a Castle action.
        /// </summary>
        public static void RequestTakeTile(Game game, Guid playerId, IBVBMessageManager messageManager, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
        {
            if (game.GamePhase != GamePhase.PlayerTurn)
            {
                throw new Exception("Wrong phase");
            }
            if (!game.AwaitingInputFromPlayers.Contains(playerId))
                throw new Exception("Wrong player");
            if (game.RoundDescription.ActionToComplete != null && game.RoundDescription.ActionToComplete.Type != ActionType.Castle)
            {
                throw new Exception("Has action to comlpete: " + game.RoundDescription.ActionToComplete.Type);
            }

            ActionController.CheckAndExecuteAction(new TakeTileAction
            {
                DieIndex = dieIndex,
                TileDepotIndex = tileDepotIndex,
                TileId = tileId,
                PlayerTileStorageIndex = playerTileStorageIndex,
                TileSlotIndex = tileSlotIndex,
            }, game, game.Players[playerId], messageManager);
        }
        public static void RequestPlaceTile(Game game, Guid playerId, IBVBMessageManager messageManager, int dieIndex, int playerTileStorageIndex, int targetFieldId)
        {
            if (game.GamePhase != GamePhase.PlayerTurn)
            {
                throw new Exception("Wrong phase");
            }
            if (!game.AwaitingInputFromPlayers.Contains(playerId))
                throw new Exception("Wrong player");
            if (game.RoundDescription.ActionToComplete != null && game.RoundDescription.ActionToComplete.Type != ActionType.Castle)
            {
                throw new Exception("Has action to comlpete: " + game.RoundDescription.ActionToComplete.Type);
            }

            ActionController.CheckAndExecuteAction(new PlaceTileAction
            {
                DieIndex = dieIndex,
                PlayerTileStorageIndex = playerTileStorageIndex,
                TargetPosition = targetFieldId,
            }, game, game.Players[playerId], messageManager);
        }
        public static void RequestSellGoods(Game game, Guid playerId, IBVBMessageManager messageManager, int dieIndex, int goodsStorageIndex)
        {
            if (game.GamePhase != GamePhase.PlayerTurn)
            {
                throw new Exception("Wrong phase");
            }
            if (!game.AwaitingInputFromPlayers.Contains(playerId))
                throw new Exception("Wrong player");
            if (game.RoundDescription.ActionToComplete != null && game.RoundDescription.ActionToComplete.Type != ActionType.Castle)
            {
                throw new Exception("Has action to comlpete: " + game.RoundDescription.ActionToComplete.Type);
            }

            ActionController.CheckAndExecuteAction(new SellGoodsAction
            {
                DieIndex = dieIndex,
                GoodsStorageIndex = goodsStorageIndex
            }, game, game.Players[playerId], messageManager);
        }
        /// <summary>
        /// Unlike the other turn requests, a player who is only awaited to end the turn may also
        /// buy, but any pending action, Castle included, blocks the purchase.
        /// </summary>
        public static void RequestBuyTile(Game game, Guid playerId, IBVBMessageManager messageManager, int tileId, int playerTileStorageIndex, int tileDepotIndex, int tileSlotIndex)
        {
            if (game.GamePhase != GamePhase.PlayerTurn)
            {
                throw new Exception("Wrong phase");
            }
            if (!game.AwaitingInputFromPlayers.Contains(playerId) && !game.AwaitingEndTurnFromPlayers.Contains(playerId))
                throw new Exception("Wrong player");
            if (game.RoundDescription.ActionToComplete != null)
            {
                throw new Exception("Has action to comlpete: " + game.RoundDescription.ActionToComplete.Type);
            }

            ActionController.CheckAndExecuteAction(new BuyTileAction
            {
                TileId = tileId,
                PlayerTileStorageIndex = playerTileStorageIndex,
                TileDepotIndex = tileDepotIndex,
                TileSlot = tileSlotIndex
            }, game, game.Players[playerId], messageManager);
        }
        public static void RequestTakeWorker(Game game, Guid playerId, IBVBMessageManager messageManager, int dieIndex)
        {
            if (game.GamePhase != GamePhase.PlayerTurn)
            {
                throw new Exception("Wrong phase");
            }
            if (!game.AwaitingInputFromPlayers.Contains(playerId))
                throw new Exception("Wrong player");
            if (game.RoundDescription.ActionToComplete != null && game.RoundDescription.ActionToComplete.Type != ActionType.Castle)
            {
                throw new Exception("Has action to comlpete: " + game.RoundDescription.ActionToComplete.Type);
            }

            ActionController.CheckAndExecuteAction(new TakeWorkerAction
            {
                DieIndex = dieIndex
            }, game, game.Players[playerId], messageManager);
        }

        /// <summary>
        /// Same checks as RequestCompleteBoolean, for a pending action that expects a single
        /// integer.
        /// </summary>
        public static void RequestCompleteInteger(Game game, Guid playerId, IBVBMessageManager messageManager, int integer)
        {
            if (game.GamePhase == GamePhase.EndPhase)
                return;
            if (!game.AwaitingInputFromPlayers.Contains(playerId))
                throw new Exception("Wrong player");

            if (game.RoundDescription.ActionToComplete == null)
            {
                throw new Exception("RequestCompleteIntegerList: No action to complete");
            }
            if (game.RoundDescription.ReplyType != ReplyType.Integer)
            {
                throw new Exception("Not expecting Integer reply but " + game.RoundDescription.ReplyType);
            }

            game.RoundDescription.IntegerReply = integer;
            ActionController.CompleteAction(game, game.Players[playerId], messageManager);
        }

        /// <summary>
        /// Pops the most recent undo entry, so repeated calls undo actions newest first. A
        /// Guid.Empty UndoPlayer means the undo runs with no player. Messages from the undo go to a
        /// new dummy manager, not to the one passed in.
        /// </summary>
        public static void RequestUndo(Game game, Guid playerId, IBVBMessageManager messageManager)
        {
            if (game.UndoActionsBase.Count == 0)
            {
                throw new Exception("Nothing left to undo");
            }
            var lastAction = game.UndoActionsBase.Last();
            game.UndoActionsBase.RemoveAt(game.UndoActionsBase.Count - 1);

            Player undoPlayer;
            if (lastAction.UndoPlayer == Guid.Empty)
            {
                undoPlayer = null;
            }
            else
            {
                undoPlayer = game.Players[lastAction.UndoPlayer];
            }
            ActionController.UndoAction(lastAction, game, undoPlayer, new BVBDummyMessageManager());
        }

        /// <summary>
        /// Stopping and resuming only toggle StopContinuing, and only on a game marked as a copy;
        /// the real game throws.
        /// </summary>
        public static void RequestStopAIContinuing(Game game)
        {
            if (!game.Copy)
                throw new Exception("Can't request stop on real game");
            game.StopContinuing = true;
        }
        public static void RequestResumeAIContinuing(Game game)
        {
            if (!game.Copy)
                throw new Exception("Can't request resume on real game");
            game.StopContinuing = false;
        }
    }
}
