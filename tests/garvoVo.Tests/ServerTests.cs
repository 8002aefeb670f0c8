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
        public readonly int Decisions;

        public ServerMatch()
        {
            Game = (Game) Backend.CreateGame(ServerTests.Description(2, SetupRule.FlipSideChoice, 31));
            var smm = (ServerMessageManager) Backend.CreateServerMessageManager(Game, Game.PlayerGuidsSorted);
            Backend.StartGameOnServer(Game, smm);
            var random = new Random(5);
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
        private readonly IBackendGameLogicController backend = new BackendGameLogicController();
        private readonly ServerMatch match;

        public ServerTests(ServerMatch match)
        {
            this.match = match;
        }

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
            Assert.Same(description.AdditionalGameData, game.NetworkGameInfos.AdditionalGameData);
            Assert.Equal(description.GameId, game.Id);
            Assert.Equal(TimeSpan.FromMinutes(3), game.MetaGameInfos.TimeForTurn);
            Assert.Equal(GamePhase.PlayerTurn, game.GamePhase);

            var data = new BVBAdditionalData { RandomSeed = 4, SetupRule = SetupRule.RandomSetMap };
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
            Assert.Equal(match.Decisions, steps.Count);
            var types = new[]
            {
                typeof(RequestMapChoiceAndPlaceCastleMessage), typeof(RequestTakeTileMessage), typeof(RequestPlaceTileMessage),
                typeof(RequestSellGoodsMessage), typeof(RequestBuyTileMessage), typeof(RequestTakeWorkerMessage),
                typeof(RequestCompleteIntegerMessage), typeof(RequestCompleteIntegerListMessage), typeof(NotifyEndTurnMessage)
            };
            Assert.All(types, type => Assert.Contains(steps, step => step.GetType() == type));
            Assert.All(steps, step => Assert.Equal(match.Game.Id, step.GameId));
            Assert.Equal(steps.Count, steps.Select(step => step.MessageID).Distinct().Count());
            Assert.Equal(typeof(NotifyEndTurnMessage), steps.Last().GetType());

            Game game = Started(Description(2, SetupRule.BasicSetup, 4), out ServerMessageManagerBase smm);
            Guid first = game.AwaitingInputFromPlayers[0];
            Assert.Throws<Exception>(() => backend.EndTurnOnServer(game, first, smm));
            Assert.Null(game.GameSteps);
        }

        [Fact]
        public void Reload_ReplaysTheStreamOfAMatchOnAFreshMatchToTheSameState()
        {
            Game original = match.Game;
            var copy = (Game) backend.CreateNewGameForReloadByTurnSteps(original);
            IReloadMessageManager reload = backend.CreateReloadMessageManager(copy);
            backend.StartGameOnServer(copy, (IMessageManagerBase) reload);
            foreach (garvoVoMessageBase step in original.GameSteps)
            {
                reload.HandleMessage(step);
            }

            Assert.Equal(GamePhase.EndPhase, copy.GamePhase);
            Assert.Equal(original.CurrentPhaseIndex, copy.CurrentPhaseIndex);
            Assert.Equal(original.CurrentRoundIndex, copy.CurrentRoundIndex);
            Assert.Equal(original.AwaitingEndTurnFromPlayers, copy.AwaitingEndTurnFromPlayers);
            foreach (Guid id in original.PlayerGuidsSorted)
            {
                Assert.Equal(original.Players[id].Score, copy.Players[id].Score);
                Assert.Equal(original.Players[id].Map.FilledFields.bb, copy.Players[id].Map.FilledFields.bb);
            }

            backend.PostReloadByTurnStepsAction(original, copy);
            Assert.Equal(original.MetaGameInfos.PlayerIdRankDictionary, copy.MetaGameInfos.PlayerIdRankDictionary);
            Assert.Same(original.NetworkGameInfos.AdditionalGameData, copy.NetworkGameInfos.AdditionalGameData);
        }

        [Fact]
        public void SurrenderAndMissedDueTime_HandTheSeatToTheAIUntilFewerThanTwoHumansRemain()
        {
            Game game = Started(Description(3, SetupRule.BasicSetup, 4), out ServerMessageManagerBase smm);
            Guid[] ids = game.PlayerOrder.ToArray();
            backend.SurrenderExecuteOnServer(game, ids[2], smm);
            Assert.True(game.Players[ids[2]].IsAI && game.Players[ids[2]].DroppedOut);
            Assert.Equal(ids[2], ((NotifyAiTakeOverMessage) game.GameSteps.Single()).PlayerId);
            Assert.False(game.MetaGameInfos.GameEnded);

            backend.InteractWithGameBecauseOfDueTimeExecuteOnServer(game, ids[1], smm);
            Assert.False(game.Players[ids[0]].IsAI);
            game.MetaGameInfos.PlayerDueTimes[ids[0]] = DateTime.UtcNow.AddMinutes(-1);
            backend.InteractWithGameBecauseOfDueTimeExecuteOnServer(game, ids[1], smm);
            Assert.True(game.Players[ids[0]].IsAI);
            Assert.True(game.MetaGameInfos.GameEnded);

            Game custom = Started(Description(3, SetupRule.BasicSetup, 4, GameType.Custom, CustomGameTimeoutMode.NotYetDefined), out smm);
            Assert.Throws<NotImplementedException>(() => backend.SurrenderExecuteOnServer(custom, custom.PlayerOrder[0], smm));

            Game casual = Started(Description(3, SetupRule.BasicSetup, 4), out smm);
            backend.SetCasualAIPlayers(casual, new List<Guid> { casual.PlayerOrder[1] }, smm);
            Assert.True(casual.Players[casual.PlayerOrder[1]].IsAI);
            backend.IAITakeOver(casual, casual.PlayerOrder[0], smm);
            Assert.True(casual.MetaGameInfos.GameEnded);
        }

        [Fact]
        public void RunServerAI_PlaysTheAISeatThroughItsTurnAndItsDice()
        {
            Game game = Started(Description(3, SetupRule.BasicSetup, 4, GameType.Custom), out ServerMessageManagerBase smm);
            Guid[] ids = game.PlayerOrder.ToArray();
            foreach (Guid human in ids.Take(2))
            {
                backend.EndTurnTypeSwitchOnServer(game, human, smm).Switch(new Logic.BVB.Messages.Signals.RequestTakeWorkerSignal(game.Id, 0));
                backend.EndTurnTypeSwitchOnServer(game, human, smm).Switch(new Logic.BVB.Messages.Signals.RequestTakeWorkerSignal(game.Id, 1));
                backend.EndTurnOnServer(game, human, smm);
            }
            game.MetaGameInfos.PlayerDueTimes[ids[2]] = DateTime.UtcNow.AddMinutes(-1);
            backend.InteractWithGameBecauseOfDueTimeExecuteOnServer(game, ids[0], smm);
            int streamed = game.GameSteps.Count;

            backend.RunServerAI(game, smm, backend.CreateServerAI(game));

            Assert.Equal(2, game.CurrentRoundIndex);
            Assert.Equal(GamePhase.PlayerTurn, game.GamePhase);
            Assert.False(game.Players[game.AwaitingInputFromPlayers.Single()].IsAI);
            List<garvoVoMessageBase> played = game.GameSteps.Skip(streamed).ToList();
            var endTurn = (NotifyEndTurnMessage) played.Single(step => step is NotifyEndTurnMessage);
            Assert.Equal(ids[2], endTurn.PlayerId);
            // The AI's dice of the next round come last, after its end of turn.
            var dice = (RequestCompleteIntegerListMessage) played.Last();
            Assert.Equal(ids[2], dice.PlayerId);
            Assert.Equal(game.Players[ids[2]].Dice, dice.List);
        }

        [Fact]
        public void StatisticsAndAchievements_CombineAndUnlockFromTheStatistics()
        {
            var first = (Statistics) backend.CreateEmptyStatistics();
            first.WonMatches = 600;
            first.MaxScore = 150;
            var second = new Statistics { WonMatches = 400, MaxScore = 210, MaxTradeGoodsSold = 9, HighestELOScore = 1300 };
            var total = (Statistics) first.Combine(first, second);
            Assert.Equal(1000, total.WonMatches);
            Assert.Equal(210, total.MaxScore);
            Assert.Equal(1300, total.CurrentELOScore);

            ServerAchievementManagerBase achievements = backend.CreateServerAchievementsManager();
            Guid user = Guid.NewGuid(), winner = Guid.NewGuid();
            achievements.CheckStatisticsAchievements(total, user);
            achievements.ExecuteEloQuentAchievement(winner);
            Assert.Equal(new[] { "Noob", "Champion", "DucDeBourgogne" }, achievements.Unlocks.Where(u => u.UserId == user).Select(u => u.Name));
            Assert.Equal("DavidGoliath", achievements.Unlocks.Single(u => u.UserId == winner).Name);
        }

        [Fact]
        public void AdditionalData_IsValidatedAsGivenAndFinalizedFromTheMatch()
        {
            var data = new BVBAdditionalData { RandomSeed = 9, SetupRule = SetupRule.FlipSideChoice };
            Assert.Same(data, backend.ValidateAndPopulateAdditionalDataForCustomGame(Guid.NewGuid(), data, new List<string>(), false));

            var game = backend.CreateGame(Description(2, SetupRule.RandomSetMap, 12));
            var final = (BVBAdditionalData) backend.FinalizeAdditionalDataForCustomGame(game, data);
            Assert.Equal(12, final.RandomSeed);
            Assert.Equal(SetupRule.RandomSetMap, final.SetupRule);
        }
    }
}
