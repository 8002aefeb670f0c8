// Stand-in for the two hosts of the library, the game client and the game server: it does their
// part and no more. Arguments: number of players (2 to 4), seed, setup rule.
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseController.Backend;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.BVB.AI;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Messages.Signals;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Example
{
    /// <summary>
    /// Runs the client match, then the server match, on the same seats, seed and setup rule; each
    /// match builds its own Game.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int players = args.Length > 0 ? int.Parse(args[0]) : 3;
            int seed = args.Length > 1 ? int.Parse(args[1]) : 7;
            var rule = args.Length > 2 ? (SetupRule) Enum.Parse(typeof(SetupRule), args[2]) : SetupRule.BasicSetup;
            // The ids are new Guids on every run, so only the names Player 1 to Player n repeat
            // between runs; this one list seats both matches.
            List<PlayerIdNamePic> seats = Enumerable.Range(1, players)
                .Select(i => new PlayerIdNamePic { Id = Guid.NewGuid(), Name = "Player " + i }).ToList();

            PlayAsClient(seats, seed, rule);
            PlayAsServer(seats, seed, rule);
        }

        /// <summary>
        /// The game client: a match between the library's AIs, played to its end.
        /// </summary>
        private static void PlayAsClient(List<PlayerIdNamePic> seats, int seed, SetupRule rule)
        {
            Game game = GameLogicController.CreateNewGame(GameType.AIOnly, Guid.NewGuid(), 5, seats, rule, seed);
            // The flags are set before StartGame, since the outcome is read as soon as StartGame
            // returns.
            foreach (Player player in game.Players.Values)
                player.IsAI = true;
            var mm = new AIMessageManager { game = game, Ai = new TreeSearchAI(false, TreeSearchAI.DIFFICULTY_LEVEL.Easy), Verbose = false };
            new GameLogicController().StartGame(game, mm);

            Console.WriteLine("Client: a match between AIs ended: " + game.MetaGameInfos.GameEnded);
            // Rank 0 is the lowest score, so ordering by rank descending prints the winner first;
            // with three players the ranks print as 2, 1, 0.
            foreach (Player player in game.Players.Values.OrderByDescending(p => game.MetaGameInfos.PlayerIdRankDictionary[p.Id]))
                Console.WriteLine("  rank {0}  {1}  {2} points", game.MetaGameInfos.PlayerIdRankDictionary[player.Id], player.Name, player.Score);
        }

        /// <summary>
        /// The game server: a match of human players moved by their signals, rebuilt from its
        /// stream, then a seat whose player missed the due time played by the server AI.
        /// </summary>
        private static void PlayAsServer(List<PlayerIdNamePic> seats, int seed, SetupRule rule)
        {
            IBackendGameLogicController backend = new BackendGameLogicController();
            // DropOutAsAI is the timeout mode that the missed due time at the end of this method
            // runs under.
            var description = new CustomGameDescription
            {
                GameType = GameType.Custom,
                GameId = Guid.NewGuid(),
                TurnTimeInMinutes = 5,
                SortedPlayerNamePairs = seats,
                AdditionalGameData = new BVBAdditionalData { RandomSeed = seed, SetupRule = rule, CustomGameTimeoutMode = CustomGameTimeoutMode.DropOutAsAI }
            };
            // CreateGame stores the description's additional data in the game's NetworkGameInfos;
            // the cast is needed because it returns IBaseGameBase.
            var game = (Game) backend.CreateGame(description);
            ServerMessageManagerBase mm = backend.CreateServerMessageManager(game, game.PlayerGuidsSorted);
            backend.StartGameOnServer(game, mm);

            // Each player chooses the other side of the map, if asked, and plays one turn.
            foreach (Guid id in game.PlayerOrder.Where(id => game.GamePhase == GamePhase.ChooseMapPlaceCastle).ToList())
            {
                // FieldColorIds lists ids in ascending order, so [0] is the lowest castle field of
                // the player's optional map; that map id must lie between 1 and 9 for CreateMap.
                int castle = GameComponentController.CreateMap(game.Players[id].OptionalMapID).FieldColorIds[(int) FieldColor.Castle][0];
                // The switch runs the case registered for the signal's type; a signal of an
                // unregistered type does nothing.
                backend.EndTurnTypeSwitchOnServer(game, id, mm).Switch(new RequestMapChoiceAndPlaceCastleSignal(game.Id, true, castle));
                backend.EndTurnOnServer(game, id, mm);
            }
            // One turn per seat; the awaited player is read afresh each turn rather than taken
            // from seat order.
            for (int turn = 0; turn < seats.Count; turn++)
            {
                Player player = game.Players[game.AwaitingInputFromPlayers[0]];
                for (int die = 0; die < 2; die++)
                    backend.EndTurnTypeSwitchOnServer(game, player.Id, mm).Switch(Signal(game, player, die));
                backend.EndTurnOnServer(game, player.Id, mm);
            }
            Console.WriteLine("Server: {0} moves streamed; phase {1}, round {2}", game.GameSteps.Count, game.CurrentPhaseIndex, game.CurrentRoundIndex);

            // The rebuilt match keeps the original's id, type, turn time, seats and additional
            // data, but none of its moves yet.
            var rebuilt = (Game) backend.CreateNewGameForReloadByTurnSteps(game);
            IReloadMessageManager reload = backend.CreateReloadMessageManager(rebuilt);
            // The reload manager must be cast to start the match; AnswerPrompts runs only when the
            // manager is a ServerMessageManagerBase.
            backend.StartGameOnServer(rebuilt, (IMessageManagerBase) reload);
            foreach (var step in game.GameSteps)
                reload.HandleMessage(step);
            // This runs after the replay, so the copied stream, meta infos and network infos
            // replace whatever the replay left in the rebuilt match.
            backend.PostReloadByTurnStepsAction(game, rebuilt);
            // Compares the round, the awaited players in order, and each player's score, workers
            // and tile storage slot by slot.
            bool agree = rebuilt.CurrentRoundIndex == game.CurrentRoundIndex
                         && rebuilt.AwaitingInputFromPlayers.SequenceEqual(game.AwaitingInputFromPlayers)
                         && game.Players.Values.All(p => p.Score == rebuilt.Players[p.Id].Score && p.Workers == rebuilt.Players[p.Id].Workers
                                                         && p.TileIDsStorage.SequenceEqual(rebuilt.Players[p.Id].TileIDsStorage));
            Console.WriteLine("Server: the match rebuilt from its stream agrees: " + agree);

            Guid late = game.AwaitingInputFromPlayers[0];
            // A due time one minute in the past makes the seat's time already missed.
            game.MetaGameInfos.PlayerDueTimes[late] = DateTime.UtcNow.AddMinutes(-1);
            backend.InteractWithGameBecauseOfDueTimeExecuteOnServer(game, late, mm);
            if (game.MetaGameInfos.GameEnded)
            {
                Console.WriteLine("Server: {0} missed the due time; fewer than two humans remain, so the match ended", game.Players[late].Name);
                return;
            }
            // The count is taken before the AI runs, so the Skip below lists only the steps added
            // after it.
            int streamed = game.GameSteps.Count;
            // CreateServerAI makes a new AI for this game, which is handed the server's manager.
            backend.RunServerAI(game, mm, backend.CreateServerAI(game));
            Console.WriteLine("Server: {0} missed the due time; the server AI played:", game.Players[late].Name);
            foreach (var step in game.GameSteps.Skip(streamed))
                Console.WriteLine("  " + step.GetType().Name);
        }

        /// <summary>
        /// A player's signal for a die: the tile of the depot the die shows, which costs no
        /// worker, while a storage slot is free; else workers.
        /// </summary>
        private static object Signal(Game game, Player player, int die)
        {
            // Die faces are 0 to 5, and the face serves directly as the depot index: a die showing
            // 3 takes from depot 3.
            int depot = player.Dice[die];
            int slot = Array.FindIndex(game.TileDepots[depot].TileIDs, id => id != -1);
            int storage = Array.IndexOf(player.TileIDsStorage, -1);
            // With the depot empty or the storage full, the die is turned into workers instead.
            if (slot == -1 || storage == -1)
                return new RequestTakeWorkerSignal(game.Id, die);
            // Since the depot equals the die face, the worker cost for a die showing 3 is |3 - 3|
            // = 0 steps.
            return new RequestTakeTileSignal(game.Id, die, depot, game.TileDepots[depot].TileIDs[slot], storage, slot);
        }
    }
}
