/*
 * These tests drive the game server's controller the way the host does. They create custom and
 * ranked matches, apply player signals, end turns, replay a match's message stream onto a fresh
 * match, hand seats to the server AI, and combine statistics and achievements. The ServerMatch
 * fixture builds one fully played two-player match, and the tests that only read a finished match
 * share it; other tests start their own small matches through Started. Rebuild and AssertSameState
 * together check that replaying GameSteps through a reload message manager reproduces the phase,
 * round, awaited players and each player's resources. Each Random has a fixed seed, so the same
 * legal-move lists give the same drawn moves on every run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.Achievements;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseController.Backend;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Messages;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Messages.Messages;
using garvoVo.Logic.BVB.Messages.Signals;
using garvoVo.Logic.BVB.Model;
using Xunit;

namespace garvoVo.Tests
{
    /// <summary>
    /// A match between human players that the server played to its end, move by move from the
    /// players' signals.
    /// </summary>
    public class ServerMatch
    {
        public readonly BackendGameLogicController Backend = new BackendGameLogicController();
        public readonly Game Game;
        /// <summary>
        /// Counts the calls to PlayHumanDecision until the match ended. The stream test compares it
        /// with GameSteps.Count, so each decision is expected to add exactly one streamed message.
        /// </summary>
        public readonly int Decisions;

        public ServerMatch()
        {
            // Two players, the FlipSideChoice setup and seed 31. The stream test expects a
            // RequestMapChoiceAndPlaceCastleMessage among this match's steps, and it draws that
            // expectation from this setup.
            Game = (Game) Backend.CreateGame(ServerTests.Description(2, SetupRule.FlipSideChoice, 31));
            var smm = (ServerMessageManager) Backend.CreateServerMessageManager(Game, Game.PlayerGuidsSorted);
            Backend.StartGameOnServer(Game, smm);
            var random = new Random(5);
            // There is no cap on the number of decisions; the loop stops only once GameEnded is
            // set.
            while (!Game.MetaGameInfos.GameEnded)
            {
                TestGames.PlayHumanDecision(Backend, Game, smm, random);
                Decisions++;
            }
        }
    }

    /// <summary>
    /// The game server's jobs, through IBackendGameLogicController as the server calls it.
    /// </summary>
    [Collection("TreeSearchAI")]
    public class ServerTests : IClassFixture<ServerMatch>
    {
        /// <summary>
        /// xUnit builds a new ServerTests instance for each test, so this controller is per test.
        /// The match field, by contrast, is the one class fixture shared by every test here.
        /// </summary>
        private readonly IBackendGameLogicController backend = new BackendGameLogicController();
        private readonly ServerMatch match;

        public ServerTests(ServerMatch match)
        {
            this.match = match;
        }

        /// <summary>
        /// Seed, setup rule and timeout mode travel inside BVBAdditionalData. The default mode,
        /// DropOutAsAI, is what the surrender test relies on to turn a surrendering seat into an AI
        /// seat. Each call gets a fresh GameId and three-minute turns.
        /// </summary>
        public static CustomGameDescription Description(int players, SetupRule rule, int seed,
            GameType type = GameType.Casual, CustomGameTimeoutMode mode = CustomGameTimeoutMode.DropOutAsAI)
        {
            return new CustomGameDescription
            {
                GameType = type,
                GameId = Guid.NewGuid(),
                TurnTimeInMinutes = 3,
                SortedPlayerNamePairs = TestGames.Players(players),
                AdditionalGameData = new BVBAdditionalData { RandomSeed = seed, SetupRule = rule, CustomGameTimeoutMode = mode }
            };
        }

        /// <summary>
        /// The message manager covers every sorted seat and has to exist before StartGameOnServer,
        /// which takes it. It is handed out so the test can route later server calls through the
        /// same manager.
        /// </summary>
        private Game Started(CustomGameDescription description, out ServerMessageManagerBase smm)
        {
            var game = (Game) backend.CreateGame(description);
            smm = backend.CreateServerMessageManager(game, game.PlayerGuidsSorted);
            backend.StartGameOnServer(game, smm);
            return game;
        }

        [Fact]
        public void CreateAndStart_MakeCustomAndRankedMatchesThatKeepTheirAdditionalData()
        {
            CustomGameDescription description = Description(3, SetupRule.BasicSetup, 4);
            Game game = Started(description, out _);
            // Assert.Same checks that the match holds the very additional-data object from the
            // description, not an equal copy.
            Assert.Same(description.AdditionalGameData, game.NetworkGameInfos.AdditionalGameData);
            Assert.Equal(description.GameId, game.Id);
            // TurnTimeInMinutes = 3 in the description becomes a TimeForTurn of three minutes.
            Assert.Equal(TimeSpan.FromMinutes(3), game.MetaGameInfos.TimeForTurn);
            Assert.Equal(GamePhase.PlayerTurn, game.GamePhase);

            var data = new BVBAdditionalData { RandomSeed = 4, SetupRule = SetupRule.RandomSetMap };
            // The queue order is players 1 then 2. The assertion below shows the ranked match
            // keeps that order in PlayerGuidsSorted.
            List<MatchMakingQueueRequest> queue = TestGames.Players(2).Select(p => new MatchMakingQueueRequest { Player = p }).ToList();
            KeyValuePair<IBaseGameBase, IAdditionalGameData> ranked = backend.CreateRankedGame(queue, data);
            Assert.Same(data, ranked.Value);
            Assert.Equal(GameType.Ranked, ranked.Key.MetaGameInfos.GameType);
            Assert.Equal(queue.Select(q => q.Player.Id), ranked.Key.PlayerGuidsSorted);
            Assert.Equal(SetupRule.RandomSetMap, ((Game) ranked.Key).SetupRule);
        }

        [Fact]
        public void Signals_AreAppliedAndEveryMoveAndEndOfTurnLandsInTheStream()
        {
            List<garvoVoMessageBase> steps = match.Game.GameSteps;
            // The number of streamed steps matches the number of decisions, so moves and
            // end-of-turn notices are recorded one for one.
            Assert.Equal(match.Decisions, steps.Count);
            var types = new[]
            {
                typeof(RequestMapChoiceAndPlaceCastleMessage), typeof(RequestTakeTileMessage), typeof(RequestPlaceTileMessage),
                typeof(RequestSellGoodsMessage), typeof(RequestBuyTileMessage), typeof(RequestTakeWorkerMessage),
                typeof(RequestCompleteIntegerMessage), typeof(RequestCompleteIntegerListMessage), typeof(NotifyEndTurnMessage)
            };
            // Each listed message type must appear at least once in the one played match, so the
            // seed and setup decide whether this holds.
            Assert.All(types, type => Assert.Contains(steps, step => step.GetType() == type));
            Assert.All(steps, step => Assert.Equal(match.Game.Id, step.GameId));
            // Every step carries a distinct MessageID.
            Assert.Equal(steps.Count, steps.Select(step => step.MessageID).Distinct().Count());
            Assert.Equal(typeof(NotifyEndTurnMessage), steps.Last().GetType());

            // A freshly started match whose first awaited player still owes input.
            Game game = Started(Description(2, SetupRule.BasicSetup, 4), out ServerMessageManagerBase smm);
            Guid first = game.AwaitingInputFromPlayers[0];
            // Ending the turn before giving input fails. xUnit's Throws matches the exact type, so
            // the controller must throw System.Exception itself, not a subclass.
            Assert.Throws<Exception>(() => backend.EndTurnOnServer(game, first, smm));
            // The failed end of turn streamed nothing, and the step list is still unset.
            Assert.Null(game.GameSteps);
        }

        /// <summary>
        /// The match rebuilt from its stream as the server reloads it; the host marks the seats
        /// that were casual AI seats before the start.
        /// </summary>
        private Game Rebuild(Game original, List<Guid> casualSeats)
        {
            // The copy is a fresh match built from the original, with an empty history for the
            // replay to fill.
            var copy = (Game) backend.CreateNewGameForReloadByTurnSteps(original);
            // Casual AI seats must be marked before the start, as they were in the original. No
            // message manager is passed because nothing is streamed yet.
            backend.SetCasualAIPlayers(copy, casualSeats, null);
            IReloadMessageManager reload = backend.CreateReloadMessageManager(copy);
            // StartGameOnServer takes an IMessageManagerBase, so the reload manager is passed
            // through that interface.
            backend.StartGameOnServer(copy, (IMessageManagerBase) reload);
            // The recorded steps are handed to the reload manager one by one in their stored
            // order, which is the order they were played.
            foreach (garvoVoMessageBase step in original.GameSteps)
            {
                reload.HandleMessage(step);
            }
            backend.PostReloadByTurnStepsAction(original, copy);
            return copy;
        }

        /// <summary>
        /// Only these fields are compared: phase, indexes, awaited lists, and each player's score,
        /// workers, stored tiles, dice and filled map fields. Other model state is not checked.
        /// </summary>
        private static void AssertSameState(Game original, Game copy)
        {
            Assert.Equal(original.GamePhase, copy.GamePhase);
            Assert.Equal(original.CurrentPhaseIndex, copy.CurrentPhaseIndex);
            Assert.Equal(original.CurrentRoundIndex, copy.CurrentRoundIndex);
            Assert.Equal(original.AwaitingInputFromPlayers, copy.AwaitingInputFromPlayers);
            Assert.Equal(original.AwaitingEndTurnFromPlayers, copy.AwaitingEndTurnFromPlayers);
            foreach (Guid id in original.PlayerGuidsSorted)
            {
                Player before = original.Players[id], after = copy.Players[id];
                Assert.Equal(before.Score, after.Score);
                Assert.Equal(before.Workers, after.Workers);
                Assert.Equal(before.TileIDsStorage, after.TileIDsStorage);
                Assert.Equal(before.Dice, after.Dice);
                Assert.Equal(before.Map.FilledFields.bb, after.Map.FilledFields.bb);
            }
        }

        [Fact]
        public void Reload_ReplaysTheStreamOfAMatchOnAFreshMatchToTheSameState()
        {
            Game original = match.Game;
            // The fixture match had only human seats, so no casual seats are marked.
            Game copy = Rebuild(original, new List<Guid>());

            // The replay of the ended match reaches EndPhase.
            Assert.Equal(GamePhase.EndPhase, copy.GamePhase);
            AssertSameState(original, copy);
            Assert.Equal(original.MetaGameInfos.PlayerIdRankDictionary, copy.MetaGameInfos.PlayerIdRankDictionary);
            // The copy shares the original's additional-data object by reference.
            Assert.Same(original.NetworkGameInfos.AdditionalGameData, copy.NetworkGameInfos.AdditionalGameData);
            // Replaying re-streams each step, so the copy ends up with a step list equal to the
            // original's.
            Assert.Equal(original.GameSteps, copy.GameSteps);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Reload_RebuildsAMatchInWhichTheServerAIPlayedASeat(bool casualSeat)
        {
            var game = (Game) backend.CreateGame(Description(3, SetupRule.BasicSetup, 4, GameType.Custom));
            ServerMessageManagerBase smm = backend.CreateServerMessageManager(game, game.PlayerGuidsSorted);
            var seats = new List<Guid> { game.PlayerGuidsSorted[1] };
            // With casualSeat true, seat 1 is an AI from before the start. With false, it becomes
            // an AI mid-match through a missed due time.
            if (casualSeat)
                backend.SetCasualAIPlayers(game, seats, smm);
            backend.StartGameOnServer(game, smm);
            var random = new Random(3);
            if (!casualSeat)
            {
                // Humans play until seat 1 is the one awaited for input.
                while (!game.AwaitingInputFromPlayers.Contains(seats[0]))
                    TestGames.PlayHumanDecision(backend, game, smm, random);
                // Backdating the due time by a minute makes the due-time check below treat the
                // seat as overdue and hand it to the AI. RunServerAI then plays its pending
                // decision.
                game.MetaGameInfos.PlayerDueTimes[seats[0]] = DateTime.UtcNow.AddMinutes(-1);
                backend.InteractWithGameBecauseOfDueTimeExecuteOnServer(game, seats[0], smm);
                backend.RunServerAI(game, smm, backend.CreateServerAI(game));
            }
            // The match continues with random human decisions until the phase index reaches 2.
            while (game.CurrentPhaseIndex < 2)
                TestGames.PlayHumanDecision(backend, game, smm, random);

            // Only a casual seat is marked on the rebuilt copy. A due-time takeover must come back
            // from the replayed stream alone.
            AssertSameState(game, Rebuild(game, casualSeat ? seats : new List<Guid>()));
        }

        [Fact]
        public void SurrenderAndMissedDueTime_HandTheSeatToTheAIUntilFewerThanTwoHumansRemain()
        {
            Game game = Started(Description(3, SetupRule.BasicSetup, 4), out ServerMessageManagerBase smm);
            // The seats in play order; ids[2] surrenders first.
            Guid[] ids = game.PlayerOrder.ToArray();
            backend.SurrenderExecuteOnServer(game, ids[2], smm);
            Assert.True(game.Players[ids[2]].IsAI && game.Players[ids[2]].DroppedOut);
            // The takeover notice is the only streamed step so far.
            Assert.Equal(ids[2], ((NotifyAiTakeOverMessage) game.GameSteps.Single()).PlayerId);
            // Two humans remain, so the match goes on.
            Assert.False(game.MetaGameInfos.GameEnded);

            // The due-time check is called for ids[1]. It acts on ids[0] only once ids[0]'s own
            // due time has passed, so the call looks at other seats' due times too.
            backend.InteractWithGameBecauseOfDueTimeExecuteOnServer(game, ids[1], smm);
            Assert.False(game.Players[ids[0]].IsAI);
            game.MetaGameInfos.PlayerDueTimes[ids[0]] = DateTime.UtcNow.AddMinutes(-1);
            backend.InteractWithGameBecauseOfDueTimeExecuteOnServer(game, ids[1], smm);
            Assert.True(game.Players[ids[0]].IsAI);
            // Taking over ids[0] leaves one human, and the match ends.
            Assert.True(game.MetaGameInfos.GameEnded);

            Game custom = Started(Description(3, SetupRule.BasicSetup, 4, GameType.Custom, CustomGameTimeoutMode.NotYetDefined), out smm);
            // A custom match whose timeout mode is NotYetDefined cannot process a surrender.
            Assert.Throws<NotImplementedException>(() => backend.SurrenderExecuteOnServer(custom, custom.PlayerOrder[0], smm));

            Game casual = Started(Description(3, SetupRule.BasicSetup, 4), out smm);
            backend.SetCasualAIPlayers(casual, new List<Guid> { casual.PlayerOrder[1] }, smm);
            Assert.True(casual.Players[casual.PlayerOrder[1]].IsAI);
            // With seat 1 a casual AI and seat 0 taken over, only seat 2 is human, which ends the
            // match.
            backend.IAITakeOver(casual, casual.PlayerOrder[0], smm);
            Assert.True(casual.MetaGameInfos.GameEnded);
        }

        [Theory]
        [InlineData("Turn")]
        [InlineData("MapChoice")]
        [InlineData("EndTurn")]
        public void RunServerAI_PlaysWhatTheTakenOverSeatIsAwaitedFor(string awaited)
        {
            // The "MapChoice" case uses FlipSideChoice so that the first awaited input is the map
            // choice. The other cases use BasicSetup.
            SetupRule rule = awaited == "MapChoice" ? SetupRule.FlipSideChoice : SetupRule.BasicSetup;
            Game game = Started(Description(3, rule, 4, GameType.Custom), out ServerMessageManagerBase smm);
            Guid seat = game.AwaitingInputFromPlayers[0];
            if (awaited == "EndTurn")
            {
                // Taking workers with both dice leaves the seat owing only its end of turn. The
                // surrender then hands the AI a seat awaited for end of turn.
                backend.EndTurnTypeSwitchOnServer(game, seat, smm).Switch(new RequestTakeWorkerSignal(game.Id, 0));
                backend.EndTurnTypeSwitchOnServer(game, seat, smm).Switch(new RequestTakeWorkerSignal(game.Id, 1));
                backend.SurrenderExecuteOnServer(game, seat, smm);
            }
            else
            {
                // The due time is backdated, so the due-time check takes over the seat while it is
                // awaited for input.
                game.MetaGameInfos.PlayerDueTimes[seat] = DateTime.UtcNow.AddMinutes(-1);
                backend.InteractWithGameBecauseOfDueTimeExecuteOnServer(game, seat, smm);
            }
            // Records the stream length before the AI runs, so only steps the AI adds are checked
            // below.
            int streamed = game.GameSteps.Count;

            backend.RunServerAI(game, smm, backend.CreateServerAI(game));

            Assert.DoesNotContain(seat, game.AwaitingInputFromPlayers.Concat(game.AwaitingEndTurnFromPlayers));
            // The AI's own steps must include the end-of-turn notice for the taken-over seat.
            Assert.Contains(game.GameSteps.Skip(streamed), step => step is NotifyEndTurnMessage end && end.PlayerId == seat);
        }

        [Fact]
        public void ALateSignalFromASeatUnderAIControl_IsAppliedAndStreamedOnceInPlayOrder()
        {
            Game game = Started(Description(3, SetupRule.BasicSetup, 4, GameType.Custom), out ServerMessageManagerBase smm);
            Guid seat = game.AwaitingInputFromPlayers[0];
            backend.SurrenderExecuteOnServer(game, seat, smm);

            // After the surrender, the seat still sends a signal of its own.
            backend.EndTurnTypeSwitchOnServer(game, seat, smm).Switch(new RequestTakeWorkerSignal(game.Id, 0));

            // Skip(1) drops the takeover notice, which is the first streamed step after the
            // surrender.
            List<garvoVoMessageBase> played = game.GameSteps.Skip(1).ToList();
            // The cast requires the late signal to be streamed first, ahead of anything the AI
            // plays for the seat.
            var late = (RequestTakeWorkerMessage) played[0];
            Assert.Equal(seat, late.PlayerId);
            // The die-0 worker take appears exactly once, so the AI did not play it a second time.
            Assert.Single(played, step => step is RequestTakeWorkerMessage worker && worker.DieIndex == 0);
            Assert.Contains(played, step => step is NotifyEndTurnMessage end && end.PlayerId == seat);
            AssertSameState(game, Rebuild(game, new List<Guid>()));
        }

        [Fact]
        public void StatisticsAndAchievements_CombineAndUnlockFromTheStatistics()
        {
            var first = (Statistics) backend.CreateEmptyStatistics();
            first.WonMatches = 600;
            first.MaxScore = 150;
            var second = new Statistics { WonMatches = 400, MaxScore = 210, MaxTradeGoodsSold = 9, HighestELOScore = 1300, CurrentELOScore = 1250 };
            // WonMatches is summed (600 + 400 = 1000) and MaxScore takes the larger value (210
            // over 150). CurrentELOScore comes out as second's 1250.
            var total = (Statistics) first.Combine(first, second);
            Assert.Equal(1000, total.WonMatches);
            Assert.Equal(210, total.MaxScore);
            Assert.Equal(1250, total.CurrentELOScore);

            ServerAchievementManagerBase achievements = backend.CreateServerAchievementsManager();
            Guid user = Guid.NewGuid(), winner = Guid.NewGuid();
            achievements.CheckStatisticsAchievements(total, user);
            achievements.ExecuteEloQuentAchievement(winner);
            // These three names are the unlocks the combined statistics give the user, in this
            // order.
            Assert.Equal(new[] { "Noob", "Champion", "DucDeBourgogne" }, achievements.Unlocks.Where(u => u.UserId == user).Select(u => u.Name));
            // ExecuteEloQuentAchievement unlocks exactly one achievement, DavidGoliath, for the
            // winner.
            Assert.Equal("DavidGoliath", achievements.Unlocks.Single(u => u.UserId == winner).Name);
        }

        [Fact]
        public void AdditionalData_IsValidatedAsGivenAndFinalizedFromTheMatch()
        {
            var data = new BVBAdditionalData { RandomSeed = 9, SetupRule = SetupRule.FlipSideChoice };
            // With an empty list and false, validation returns the same data instance it was
            // given.
            Assert.Same(data, backend.ValidateAndPopulateAdditionalDataForCustomGame(Guid.NewGuid(), data, new List<string>(), false));

            var game = backend.CreateGame(Description(2, SetupRule.RandomSetMap, 12));
            // Finalizing takes the seed and setup rule from the match (12, RandomSetMap), not from
            // the passed data (9, FlipSideChoice).
            var final = (BVBAdditionalData) backend.FinalizeAdditionalDataForCustomGame(game, data);
            Assert.Equal(12, final.RandomSeed);
            Assert.Equal(SetupRule.RandomSetMap, final.SetupRule);
        }
    }
}
