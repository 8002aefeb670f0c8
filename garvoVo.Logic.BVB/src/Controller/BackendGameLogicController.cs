/*
 * Connects the BVB game logic to the server backend base class by creating games, statistics,
 * achievement managers, message managers and the server AI, and by sending player requests and
 * turn ends into GameLogicController. For each incoming signal type, the end-turn switch first
 * applies the request to the game through GameLogicController and then passes the same arguments
 * to the message manager's method of the same name. RunServerAI picks one awaiting AI seat and,
 * inside the server message manager's Decide, chooses an AI routine from the awaited kind of
 * input, the game phase and the pending action. Surrender and overdue turns both hand a human seat
 * to the AI through IAITakeOver, which calls EndPhase once fewer than two non-AI players remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.Achievements;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseController.Backend;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.Social;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.BVB.AI;
using garvoVo.Logic.BVB.Messages;
using garvoVo.Logic.BVB.Messages.Signals;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;

namespace garvoVo.Logic.BVB.Controller
{
    public class BackendGameLogicController : BackendGameLogicControllerBase<GameLogicController, Game, Player, Statistics>
    {
        public override IAdditionalGameData GetAdditionalGameData(Game game)
        {
            // The cast throws if the stored data is not BVBAdditionalData; only RandomSeed and
            // SetupRule are copied into the returned instance, and no other value of the stored
            // data is carried over here.
            var additionalData = (BVBAdditionalData) game.NetworkGameInfos.AdditionalGameData;
            return new BVBAdditionalData
                {
                    RandomSeed = additionalData.RandomSeed,
                    SetupRule = additionalData.SetupRule
                };
        }

        public override IGameStatistics CreateEmptyStatistics()
        {
            return new Statistics();
        }

        public override ServerAchievementManagerBase CreateServerAchievementsManager()
        {
            return new ServerAchievementsManager();
        }

        public override Game CreateNewGame(CustomGameDescription gameDescription)
        {
            // The description must carry BVBAdditionalData, or the cast throws before any game is
            // created.
            var additionalData = (BVBAdditionalData) gameDescription.AdditionalGameData;

            // The game is built from the description's type, id, turn time and sorted player
            // pairs, plus the setup rule and seed taken from the additional data.
            return GameLogicController.CreateNewGame(
                gameDescription.GameType, gameDescription.GameId, gameDescription.TurnTimeInMinutes,
                gameDescription.SortedPlayerNamePairs, additionalData.SetupRule, additionalData.RandomSeed);
        }

        public override void SetCasualAIPlayers<TMessageManager>(Game game, List<Guid> Ais, TMessageManager mm)
        {
            // Ids are converted one at a time in list order, so the human count checked inside
            // IAITakeOver reflects only the seats converted so far.
            foreach (var id in Ais)
            {
                IAITakeOver(game, id, mm);
            }
        }

        public override TypeSwitch CreateServerEndTurnTypeSwitch<TMessageManager>(
            Game game, Guid garvoVoAccountId, TMessageManager msgman)
        {
            // The cast throws if the supplied manager does not implement IBVBMessageManager.
            var mm = (IBVBMessageManager) msgman;

            // Every case has the same two steps: first the controller call, which also receives
            // mm, and then the matching mm call with the same step fields in the same order.
            return new TypeSwitch()
                .Case<RequestCompleteIntegerListSignal>(step =>
                    {
                        GameLogicController.RequestCompleteIntegerList(game, garvoVoAccountId, mm, step.List);
                        mm.RequestCompleteIntegerList(garvoVoAccountId, step.List);
                    })
                .Case<RequestMapChoiceAndPlaceCastleSignal>(step =>
                    {
                        GameLogicController.RequestMapChoiceAndPlaceCastle(game, garvoVoAccountId, mm, step.OptionalMap,
                                                                           step.CastlefieldId);
                        mm.RequestMapChoiceAndPlaceCastle(garvoVoAccountId, step.OptionalMap, step.CastlefieldId);
                    })
                .Case<RequestTakeTileSignal>(
                    step =>
                        {
                            // The die, depot, tile, storage and slot indices go unchanged to both
                            // calls, so the two argument lists must stay in the same order.
                            GameLogicController.RequestTakeTile(game, garvoVoAccountId, mm, step.DieIndex,
                                                                step.TileDepotIndex, step.TileId,
                                                                step.PlayerTileStorageIndex, step.TileSlotIndex);
                            mm.RequestTakeTile(garvoVoAccountId, step.DieIndex, step.TileDepotIndex, step.TileId,
                                               step.PlayerTileStorageIndex, step.TileSlotIndex);
                        })
                .Case<RequestPlaceTileSignal>(step =>
                    {
                        GameLogicController.RequestPlaceTile(game, garvoVoAccountId, mm, step.DieIndex,
                                                             step.PlayerTileStorageIndex, step.TargetFieldId);
                        mm.RequestPlaceTile(garvoVoAccountId, step.DieIndex,
                                            step.PlayerTileStorageIndex, step.TargetFieldId);
                    })
                .Case<RequestSellGoodsSignal>(step =>
                    {
                        GameLogicController.RequestSellGoods(game, garvoVoAccountId, mm, step.DieIndex, step.GoodsStorageIndex);
                        mm.RequestSellGoods(garvoVoAccountId, step.DieIndex, step.GoodsStorageIndex);
                    })
                .Case<RequestBuyTileSignal>(
                    step =>
                        {
                            GameLogicController.RequestBuyTile(game, garvoVoAccountId, mm, step.TileId,
                                                               step.PlayerTileStorageIndex, step.TileStorageIndex,
                                                               step.TileSlotIndex);
                            mm.RequestBuyTile(garvoVoAccountId, step.TileId, step.PlayerTileStorageIndex,
                                              step.TileStorageIndex,
                                              step.TileSlotIndex);
                        })
                .Case<RequestTakeWorkerSignal>(step =>
                    {
                        GameLogicController.RequestTakeWorker(game, garvoVoAccountId, mm, step.DieIndex);

                        mm.RequestTakeWorker(garvoVoAccountId, step.DieIndex);
                    })
                .Case<RequestCompleteIntegerSignal>(step =>
                    {
                        GameLogicController.RequestCompleteInteger(game, garvoVoAccountId, mm, step.Integer);
                        mm.RequestCompleteInteger(garvoVoAccountId, step.Integer);
                    });
        }

        public override void ServerEndTurn<TMessageManager>(Game game, Guid playerId, TMessageManager messageManager)
        {
            // Ending a turn needs no signal switch and goes straight to RequestEndTurn with the
            // cast manager.
            GameLogicController.RequestEndTurn(game, playerId, (IBVBMessageManager) messageManager);
        }

        public override void RunServerAI<TMessageManager>(Game game, TMessageManager mm, IBaseAi ai)
        {
            // Both casts throw if the given AI or message manager is not the BVB type.
            var serverAI = (IBVBAI) ai;
            var messageManager = (IBVBMessageManager) mm;
            // Only the first awaiting AI is played per call; with several AI players awaiting
            // input or the end of their turn, each needs its own call. A default Guid result means
            // no awaiting player is an AI.
            var aiGuid = game.AwaitingInputFromPlayers.Concat(game.AwaitingEndTurnFromPlayers).FirstOrDefault(guid => game.Players[guid].IsAI);
            if (aiGuid == default(Guid))
            {
                // The throw happens before Decide, so no decision is recorded when no AI is
                // awaited.
                throw new Exception("No AI Player found, but RunServerAI called.");
            }
            // The AI answers what the seat is awaited for, as the rules' prompt for it asks.
            ((ServerMessageManager) (object) mm).Decide(() =>
            {
                // Null here means there is no pending sub-action, which the switch below treats as
                // a normal player turn.
                var pending = game.RoundDescription.ActionToComplete;
                // An AI seat that is awaited only for the end of its turn has nothing left to
                // answer and just ends its turn.
                if (!game.AwaitingInputFromPlayers.Contains(aiGuid))
                {
                    serverAI.DoEndTurn(game, messageManager, aiGuid);
                    return;
                }
                // The map-and-castle phase is checked before the pending action, and the seat's
                // own OptionalMapID is passed in.
                if (game.GamePhase == GamePhase.ChooseMapPlaceCastle)
                {
                    serverAI.DoChooseMapPlaceCastle(game, messageManager, aiGuid, game.Players[aiGuid].OptionalMapID);
                    return;
                }
                // A null pending action maps to PlayerTurn, and any action type without its own
                // case also falls through to DoPlayerTurn.
                switch (pending == null ? ActionType.PlayerTurn : pending.Type)
                {
                    case ActionType.Castle:
                        serverAI.DoCastleBonusAction(game, messageManager, aiGuid);
                        break;
                    case ActionType.TakeGoods:
                        // Both the Limited flag and the PreviousDepot are read from the same
                        // TakeGoodsAction, so the pending object must be that type when Type is
                        // TakeGoods.
                        serverAI.DoTakeGoods(game, messageManager, aiGuid, ((TakeGoodsAction) pending).Limited, ((TakeGoodsAction) pending).PreviousDepot);
                        break;
                    case ActionType.SelectGoodsToIgnore:
                        // The depot index and the number of goods to ignore come from the pending
                        // action, so the AI only chooses which goods to ignore.
                        serverAI.DoSelectGoodsToIgnore(game, messageManager, aiGuid, ((SelectGoodsToIgnoreAction) pending).DepotIndex, ((SelectGoodsToIgnoreAction) pending).AmountToIgnore);
                        break;
                    case ActionType.TakeTileFreely:
                        // The allowed tile types are passed on so that the AI takes only from
                        // those types.
                        serverAI.DoTakeTileFreely(game, messageManager, aiGuid, ((TakeTileFreelyAction) pending).Types);
                        break;
                    case ActionType.PlaceTileFreely:
                        serverAI.DoPlaceTileFreely(game, messageManager, aiGuid);
                        break;
                    case ActionType.SellGoodsFreely:
                        serverAI.DoSellGoodsFreely(game, messageManager, aiGuid);
                        break;
                    case ActionType.ThrowDie:
                        // DieAmount from the pending action sets how many dice the AI throws.
                        serverAI.DoThrowDice(game, messageManager, aiGuid, ((ThrowDieAction) pending).DieAmount);
                        break;
                    default:
                        serverAI.DoPlayerTurn(game, messageManager, aiGuid);
                        break;
                }
            });
        }

        public override IBaseAi CreateServerAI(Game game)
        {
            // The game argument is ignored, and each call returns a fresh tree-search AI at Easy
            // difficulty with false as its first argument.
            return new TreeSearchAI(false, TreeSearchAI.DIFFICULTY_LEVEL.Easy);
        }

        public override ServerMessageManagerBase CreateServerMessageManagerImpl(IBaseGameBase game, List<Guid> receivers)
        {
            // ToArray copies the receivers, so later changes to the list do not reach this
            // manager.
            return new ServerMessageManager {Game = game, ReceiverIds = receivers.ToArray()};
        }

        public override IReloadMessageManager CreateReloadMessageManager(IBaseGameBase game)
        {
            // The cast throws for any game that is not a BVB Game.
            return new ReloadMessageManager {Game = (Game) game};
        }

        public override IAdditionalGameData ValidateAndPopulateAdditionalDataForCustomGame(
            Guid descCreator, IAdditionalGameData gameData, List<string> durableiaps, bool OwnsAllIAPs)
        {

            // The creator, IAP list and ownership flag play no part here; the data is returned
            // after the cast, which throws for any type other than BVBAdditionalData.
            return (BVBAdditionalData)gameData;
        }

        public override void SurrenderExecuteOnServer(IBaseGameBase game, Guid surrenderid, ServerMessageManagerBase mm)
        {
            var g = (Game) game;
            var m = (IBVBMessageManager) mm;
            // Casual games always hand the seat to the AI. Custom games depend on their timeout
            // mode, and only DropOutAsAI is handled there while the other modes throw. Any other
            // game type leaves the surrender with no effect here.
            switch (g.MetaGameInfos.GameType)
            {
                case GameType.Casual:
                    // The takeover notice is issued before IAITakeOver, so it goes out before
                    // EndPhase can run.
                    m.DisplayAITakeover(surrenderid);
                    IAITakeOver(g, surrenderid, m);
                    break;
                case GameType.Custom:
                    switch (g.NetworkGameInfos.AdditionalGameData.CustomGameTimeoutMode)
                    {
                        case CustomGameTimeoutMode.NotYetDefined:
                            throw new NotImplementedException("mode not yet planned");
                        case CustomGameTimeoutMode.DropOutAsAI:
                            m.DisplayAITakeover(surrenderid);
                            IAITakeOver(g, surrenderid, m);
                            break;
                        case CustomGameTimeoutMode.EveryBodyLooses:
                            throw new NotImplementedException("mode not yet planned");
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    break;
            }
        }

        public override void
            InteractWithGameBecauseOfDueTimeExecuteOnServer(
            IBaseGameBase game, Guid callingPlayer, ServerMessageManagerBase mm)
        {
            var g = (Game) game;
            var m = (IBVBMessageManager) mm;
            // A copy of the awaiting set is iterated so that takeovers, and any EndPhase they
            // trigger, can change AwaitingInputFromPlayers without breaking the loop. A seat
            // counts only when the current UTC time is strictly later than its due time, so a seat
            // due exactly now is left alone.
            foreach (var guid in new HashSet<Guid>(g.AwaitingInputFromPlayers).Where(
                                                    guid => DateTime.UtcNow > g.MetaGameInfos.PlayerDueTimes[guid]))
            {
                // AI seats are skipped because they are already automated and cannot be taken over
                // again.
                if (!g.Players[guid].IsAI)
                {
                    // The game-type and timeout-mode handling here matches surrender, so the two
                    // branches must be changed together.
                    switch (g.MetaGameInfos.GameType)
                    {
                        case GameType.Casual:
                            m.DisplayAITakeover(guid);
                            IAITakeOver(g, guid, m);
                            break;
                        case GameType.Custom:
                            switch (g.NetworkGameInfos.AdditionalGameData.CustomGameTimeoutMode)
                            {
                                case CustomGameTimeoutMode.NotYetDefined:
                                    throw new NotImplementedException("mode not yet planned");
                                case CustomGameTimeoutMode.DropOutAsAI:
                                    m.DisplayAITakeover(guid);
                                    IAITakeOver(g, guid, m);
                                    break;
                                case CustomGameTimeoutMode.EveryBodyLooses:
                                    throw new NotImplementedException("mode not yet planned");
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                            break;
                    }
                }
            }
        }

        public override void
            IAITakeOver(IBaseGameBase game, Guid userId, IMessageManagerBase mm)
        {
            // Once the game has ended, no seat is changed and EndPhase is not called again.
            if (game.MetaGameInfos.GameEnded)
            {
                return;
            }

            // The seat is marked as AI and dropped out, and its image becomes "ai_0"; later
            // due-time checks skip it because IsAI is now true.
            game.BasePlayersDict()[userId].IsAI = true;
            game.BasePlayersDict()[userId].DroppedOut = true;
            game.BasePlayersDict()[userId].ImageUrl = "ai_0";
            // Example: in a two-player game the first takeover leaves one human, and since 1 < 2
            // the phase ends. In a three-player game this happens only at the second takeover.
            // Both casts throw if the game or manager is not the BVB type.
            if (game.BasePlayersDict().Values.Count(player => !player.IsAI) < 2)
            {
                GameLogicController.EndPhase((Game) game, (IBVBMessageManager) mm);
            }
        }
    }
}
