/*
 * Declares the server-side hooks a concrete game supplies to the backend. It has factories for
 * statistics, achievement managers, message managers, AIs and games, plus start, turn, surrender,
 * due-time and AI takeover operations. Most operations take an IBaseGameBase together with a
 * message manager, so a caller obtains both before driving a step. Players and accounts are
 * identified by Guid.
 */
using garvoVo.BaseLogic.Achievements;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.MatchMaking;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.Social;
using garvoVo.BaseLogic.Tools;
using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.BaseController.Backend {
    public interface IBackendGameLogicController {
        IGameStatistics CreateEmptyStatistics();
       
        ServerAchievementManagerBase CreateServerAchievementsManager();

        IBaseGameBase CreateGame(CustomGameDescription gameDescription);
        void EndTurnOnServer(IBaseGameBase game, Guid playerId, IMessageManagerBase mm);
                
        TypeSwitch EndTurnTypeSwitchOnServer(IBaseGameBase game,Guid garvoVoAccountId,IMessageManagerBase mm);
        ServerMessageManagerBase CreateServerMessageManager(IBaseGameBase game, List<Guid> receivers);

        /// <summary>
        /// Returns the new game paired with its additional data, built from the queued matchmaking
        /// requests.
        /// </summary>
        KeyValuePair<IBaseGameBase,IAdditionalGameData> CreateRankedGame(List<MatchMakingQueueRequest> requests, IAdditionalGameData additionalGameData);
        void StartGameOnServer(IBaseGameBase game, IMessageManagerBase mm);
        /// <summary>
        /// Receives the creator's Guid, the durable IAP identifiers and an ownership flag, and
        /// returns the data to use for the game.
        /// </summary>
        IAdditionalGameData ValidateAndPopulateAdditionalDataForCustomGame(Guid descCreator, IAdditionalGameData descAdditionalGameData, List<string> durableiaps, bool OwnsAllIAPs);
        IAdditionalGameData FinalizeAdditionalDataForCustomGame(IBaseGameBase game, IAdditionalGameData descAdditionalGameData);
        void SetCasualAIPlayers(IBaseGameBase stateGame, List<Guid> pureais, ServerMessageManagerBase mm);

        void SurrenderExecuteOnServer(IBaseGameBase game, Guid surrenderid, ServerMessageManagerBase serverMessageManager);
        void InteractWithGameBecauseOfDueTimeExecuteOnServer(IBaseGameBase game, Guid callingPlayer, ServerMessageManagerBase serverMessageManager);

        void IAITakeOver(IBaseGameBase game, Guid userId,IMessageManagerBase mm);

        IReloadMessageManager CreateReloadMessageManager(IBaseGameBase game);

        IBaseAi CreateServerAI(IBaseGameBase game);
        /// <summary>
        /// Takes an IBaseAi such as the one CreateServerAI returns for the same game.
        /// </summary>
        void RunServerAI(IBaseGameBase game,IMessageManagerBase mm, IBaseAi ai);

        IBaseGameBase CreateNewGameForReloadByTurnSteps(IBaseGameBase original);
        /// <summary>
        /// Receives both the original game and the one CreateNewGameForReloadByTurnSteps produced
        /// from it.
        /// </summary>
        void PostReloadByTurnStepsAction(IBaseGameBase original, IBaseGameBase newgame);
    }
}
