/*
 * Bridges the untyped IBackendGameLogicController calls to the game's typed members by casting
 * IBaseGameBase to TGame, which throws InvalidCastException for a game of another type. A match is
 * made by CreateGame: CreateNewGame builds it, then its NetworkGameInfos is set. StartGameOnServer
 * runs TLogic's StartGame and then answers the AI prompts. Each turn is a type switch over the
 * player's signals, followed by EndTurnOnServer. A reload takes three steps in this order:
 * CreateNewGameForReloadByTurnSteps, the caller's replay of the original's stream, then
 * PostReloadByTurnStepsAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.Achievements;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Messages;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.Social;
using garvoVo.BaseLogic.Tools;

namespace garvoVo.BaseLogic.BaseController.Backend
{
    /// <summary>
    /// Implements IBackendGameLogicController for a game by handing each call on to the typed
    /// member that the game overrides.
    /// </summary>
    public abstract class BackendGameLogicControllerBase<TLogic, TGame, TPlayer, TStats> : IBackendGameLogicController
        where TLogic : GameLogicControllerBase<TGame, TPlayer, TStats>, new()
        where TGame : IBaseGame<TGame, TPlayer, TStats>
        where TPlayer : IBasePlayer<TPlayer, TStats>
        where TStats : IGameStatistics
    {
        /// <summary>
        /// Minutes a player has for a turn in a ranked match.
        /// </summary>
        private const int RankedTurnTimeInMinutes = 5;

        #region Members the game overrides

        public abstract IAdditionalGameData GetAdditionalGameData(TGame game);
        public abstract IGameStatistics CreateEmptyStatistics();
        public abstract ServerAchievementManagerBase CreateServerAchievementsManager();
        /// <summary>
        /// Called by CreateGame, which then replaces the NetworkGameInfos of the game returned
        /// here.
        /// </summary>
        public abstract TGame CreateNewGame(CustomGameDescription gameDescription);
        public abstract void SetCasualAIPlayers<TMessageManager>(TGame game, List<Guid> Ais, TMessageManager mm)
            where TMessageManager : IMessageManagerBase;
        /// <summary>
        /// Builds the switch whose cases handle the signals of the given garvoVoAccountId's turn;
        /// the caller runs it by passing a signal to Switch.
        /// </summary>
        public abstract TypeSwitch CreateServerEndTurnTypeSwitch<TMessageManager>(TGame game, Guid garvoVoAccountId, TMessageManager msgman)
            where TMessageManager : IMessageManagerBase;
        /// <summary>
        /// Runs inside ApplyAndSend, so the end-turn message is recorded only after this returns,
        /// and AI prompts are answered after that; if this throws, nothing is recorded.
        /// </summary>
        public abstract void ServerEndTurn<TMessageManager>(TGame game, Guid playerId, TMessageManager messageManager)
            where TMessageManager : IMessageManagerBase;
        public abstract void RunServerAI<TMessageManager>(TGame game, TMessageManager mm, IBaseAi ai)
            where TMessageManager : IMessageManagerBase;
        public abstract IBaseAi CreateServerAI(TGame game);
        public abstract ServerMessageManagerBase CreateServerMessageManagerImpl(IBaseGameBase game, List<Guid> receivers);
        public abstract IReloadMessageManager CreateReloadMessageManager(IBaseGameBase game);
        public abstract IAdditionalGameData ValidateAndPopulateAdditionalDataForCustomGame(Guid descCreator, IAdditionalGameData descAdditionalGameData, List<string> durableiaps, bool OwnsAllIAPs);
        public abstract void SurrenderExecuteOnServer(IBaseGameBase game, Guid surrenderid, ServerMessageManagerBase serverMessageManager);
        public abstract void InteractWithGameBecauseOfDueTimeExecuteOnServer(IBaseGameBase game, Guid callingPlayer, ServerMessageManagerBase serverMessageManager);
        public abstract void IAITakeOver(IBaseGameBase game, Guid userId, IMessageManagerBase mm);

        #endregion

        #region IBackendGameLogicController

        /// <summary>
        /// The game keeps the description's additional data in its NetworkGameInfos.
        /// </summary>
        public IBaseGameBase CreateGame(CustomGameDescription gameDescription)
        {
            var game = CreateNewGame(gameDescription);
            // Overwrites any NetworkGameInfos that CreateNewGame set; the additional data object
            // is shared with the description, not copied.
            game.NetworkGameInfos = new NetworkGameInfos { AdditionalGameData = gameDescription.AdditionalGameData };
            return game;
        }

        /// <summary>
        /// The end of turn goes into the stream once the rules have accepted it, before what the
        /// AI seats play after it.
        /// </summary>
        public void EndTurnOnServer(IBaseGameBase game, Guid playerId, IMessageManagerBase mm)
        {
            ((ServerMessageManagerBase) mm).ApplyAndSend(() => ServerEndTurn((TGame) game, playerId, mm), new NotifyEndTurnMessage(playerId));
        }

        public TypeSwitch EndTurnTypeSwitchOnServer(IBaseGameBase game, Guid garvoVoAccountId, IMessageManagerBase mm)
        {
            return CreateServerEndTurnTypeSwitch((TGame) game, garvoVoAccountId, mm);
        }

        public ServerMessageManagerBase CreateServerMessageManager(IBaseGameBase game, List<Guid> receivers)
        {
            return CreateServerMessageManagerImpl(game, receivers);
        }

        /// <summary>
        /// A ranked match seats the queued players in queue order.
        /// </summary>
        public KeyValuePair<IBaseGameBase, IAdditionalGameData> CreateRankedGame(List<MatchMakingQueueRequest> requests, IAdditionalGameData additionalGameData)
        {
            // A ranked match always gets a new id and the fixed RankedTurnTimeInMinutes, and its
            // seats follow the order of the requests.
            var game = CreateGame(new CustomGameDescription
            {
                GameType = GameType.Ranked,
                GameId = Guid.NewGuid(),
                TurnTimeInMinutes = RankedTurnTimeInMinutes,
                SortedPlayerNamePairs = requests.Select(request => request.Player).ToList(),
                AdditionalGameData = additionalGameData
            });
            // The pair holds the additionalGameData passed in, not what GetAdditionalGameData
            // would report for the game.
            return new KeyValuePair<IBaseGameBase, IAdditionalGameData>(game, additionalGameData);
        }

        public void StartGameOnServer(IBaseGameBase game, IMessageManagerBase mm)
        {
            // A new TLogic is made on each start, which the new() constraint allows; the as-cast
            // skips AnswerPrompts for any manager that is not a ServerMessageManagerBase.
            new TLogic().StartGame((TGame) game, mm);
            (mm as ServerMessageManagerBase)?.AnswerPrompts();
        }

        public IAdditionalGameData FinalizeAdditionalDataForCustomGame(IBaseGameBase game, IAdditionalGameData descAdditionalGameData)
        {
            return GetAdditionalGameData((TGame) game);
        }

        public void SetCasualAIPlayers(IBaseGameBase stateGame, List<Guid> pureais, ServerMessageManagerBase mm)
        {
            // Fixes ServerMessageManagerBase as the type argument of the typed override.
            SetCasualAIPlayers<ServerMessageManagerBase>((TGame) stateGame, pureais, mm);
        }

        public IBaseAi CreateServerAI(IBaseGameBase game)
        {
            return CreateServerAI((TGame) game);
        }

        public void RunServerAI(IBaseGameBase game, IMessageManagerBase mm, IBaseAi ai)
        {
            // Here the type argument is the interface IMessageManagerBase, whatever mm's runtime
            // class is.
            RunServerAI<IMessageManagerBase>((TGame) game, mm, ai);
        }

        /// <summary>
        /// A fresh match of the original's id, type, turn time, players and additional data, for
        /// the original's stream to be replayed on.
        /// </summary>
        public IBaseGameBase CreateNewGameForReloadByTurnSteps(IBaseGameBase original)
        {
            // Names and pictures come from the original's players; an id in PlayerGuidsSorted that
            // is missing from this dictionary throws KeyNotFoundException.
            var players = original.BasePlayersDict();
            // The turn time is cast from TotalMinutes and so truncated, e.g. 5.9 minutes gives 5;
            // the id is the original's, not a new one.
            return CreateGame(new CustomGameDescription
            {
                GameType = original.MetaGameInfos.GameType,
                GameId = original.Id,
                TurnTimeInMinutes = (int) original.MetaGameInfos.TimeForTurn.TotalMinutes,
                SortedPlayerNamePairs = original.PlayerGuidsSorted.Select(id => new PlayerIdNamePic
                {
                    Id = id,
                    Name = players[id].Name,
                    ImageUrl = players[id].ImageUrl
                }).ToList(),
                AdditionalGameData = GetAdditionalGameData((TGame) original)
            });
        }

        /// <summary>
        /// Carries over what a replay cannot rebuild: the original's meta and network infos, and
        /// its stream, which the replay reads but does not record.
        /// </summary>
        public void PostReloadByTurnStepsAction(IBaseGameBase original, IBaseGameBase newgame)
        {
            // ToList gives the new game its own list, so later appends to either stream leave the
            // other alone; a null stream stays null.
            newgame.GameSteps = original.GameSteps?.ToList();
            // The due-time and rank dictionaries are copied, while the network infos below share
            // their additional data object with the original.
            newgame.MetaGameInfos = new MetaGameInfos(original.MetaGameInfos);
            newgame.NetworkGameInfos = new NetworkGameInfos(original.NetworkGameInfos);
        }

        #endregion
    }
}
