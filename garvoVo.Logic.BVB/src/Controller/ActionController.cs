/*
 * Runs every game action forward and backward. CheckAndExecuteAction checks an action's
 * preconditions and sends it by ActionType to an Execute method. That method validates the input,
 * changes the Game and its players, pushes the action onto game.UndoActionsBase and reports
 * through the message manager. Actions that wait for a player's reply park themselves in
 * RoundDescription.ActionToComplete, and CompleteAction later finishes them from IntegerReply or
 * IntegerListReply. Longer chains of work pass through RoundDescription.EnqueuedActions, which
 * DoFollowupAction pops one entry at a time. DoFollowupUndo pops the undo stack and reverses the
 * action, using snapshots its Execute step stored on the action object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;

namespace garvoVo.Logic.BVB.Controller
{
    /// <summary>
    /// Holds only static methods. All state lives in the Game, its players and the action objects,
    /// so each action instance also serves as the undo record for what it did and carries the
    /// values its Undo method needs.
    /// </summary>
    public class ActionController
    {
        # region ExecuteActions

        /// <summary>
        /// Takes back only the immediate gains of a building: 4 score for a watchtower, 4 workers
        /// for a boarding house, 2 silverlings for a bank. Any other building type returns without
        /// changing anything.
        /// </summary>
        private static void UndoBuildingAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            BuildingAction thisAction = (BuildingAction) action;
            switch (thisAction.BuildingType)
            {
                    case BuildingType.Watchtower:
                    activeplayer.Score -= 4;
                    break;
                    case BuildingType.BoardingHouse:
                    activeplayer.Workers -= 4;
                    break;
                    case BuildingType.Bank:
                    activeplayer.Silverlings -= 2;
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// Applies a building's bonus. Watchtower, boarding house and bank pay out at once.
        /// Warehouse, carpenter's workshop, church, market and city hall instead queue a free
        /// follow-up action, and only when it could be used. For example, a church queues a
        /// TakeTileFreelyAction for castle, mountain or knowledge tiles only when game.HasColor
        /// reports at least one of those colors. Building types not listed give nothing.
        /// </summary>
        private static void ExecuteBuildingAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            BuildingAction thisAction = (BuildingAction) action;
            // Pushed before any effect and with no validation, so every building is recorded,
            // including those whose follow-up is never queued.
            game.UndoActionsBase.Add(thisAction);

            switch (thisAction.BuildingType)
            {
                    case BuildingType.Watchtower:
                    activeplayer.Score += 4;
                    messageManager.DisplayEarnScore(activeplayer.Id, 4);
                    break;
                    case BuildingType.BoardingHouse:
                    activeplayer.Workers += 4;
                    messageManager.DisplayPlayerEarnedWorkers(activeplayer.Id, 4);
                    break;
                    case BuildingType.Bank:
                    activeplayer.Silverlings += 2;
                    messageManager.DisplayPlayerEarnedSilverlings(activeplayer.Id, 2);
                    break;
                    case BuildingType.Warehouse:
                        // The free sale is offered only to a player who holds goods, so no prompt
                        // appears that could not be answered.
                        if (activeplayer.HasGoods())
                        {
                            // BuildingField is passed on so ExecuteSellGoodsFreelyAction can send
                            // it with the prompt for the field that triggered it.
                            game.RoundDescription.EnqueuedActions.Add(new SellGoodsFreelyAction() { BuildingField = thisAction.BuildingField });
                        }
                        break;
                    case BuildingType.CarpentersWorkshop:
                        if (game.HasColor(FieldColor.City))
                        {
                            game.RoundDescription.EnqueuedActions.Add(new TakeTileFreelyAction()
                            {
                                Types = new List<FieldColor>() { FieldColor.City },
                                BuildingField = thisAction.BuildingField
                            });
                        }
                        break;
                    case BuildingType.Church:
                        if (game.HasColor(FieldColor.Castle) || game.HasColor(FieldColor.Mountain) || game.HasColor(FieldColor.Knowledge))
                        {
                            game.RoundDescription.EnqueuedActions.Add(new TakeTileFreelyAction()
                            {
                                Types = new List<FieldColor>() { FieldColor.Castle, FieldColor.Mountain, FieldColor.Knowledge },
                                BuildingField = thisAction.BuildingField
                            });
                        }
                        break;
                    case BuildingType.Market:
                        if (game.HasColor(FieldColor.Pasture) || game.HasColor(FieldColor.River))
                        {
                            game.RoundDescription.EnqueuedActions.Add(new TakeTileFreelyAction()
                            {
                                Types = new List<FieldColor>() { FieldColor.Pasture, FieldColor.River },
                                BuildingField = thisAction.BuildingField
                            });
                        }
                        break;
                    case BuildingType.CityHall:
                        // City hall queues a free placement only when HasTilesToPlace reports a
                        // tile the player could place.
                        if (activeplayer.HasTilesToPlace(game))
                        {
                            game.RoundDescription.EnqueuedActions.Add(new PlaceTileFreelyAction() { BuildingField = thisAction.BuildingField });
                        }
                        break;
            }

            // When nothing was queued, the turn resumes here. A player with no dice left who is
            // not yet waiting for end-turn moves from AwaitingInputFromPlayers to
            // AwaitingEndTurnFromPlayers and is asked to end the turn. Anyone else is prompted for
            // the next move. The Contains check keeps the id from being added to the end-turn list
            // twice.
            if (game.RoundDescription.EnqueuedActions.Count == 0)
            {
                if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
                {
                    game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                    game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                    messageManager.InteractionEndTurn(activeplayer.Id);
                }
                else
                {
                    messageManager.InteractionPlayerTurn(activeplayer.Id);
                }
                return;
            }
            // With a follow-up queued, DoFollowupAction pops and runs it. The turn prompt is then
            // left to that follow-up, which sends it when the player answers.
            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Refunds the 2 silverlings and clears the once-per-round flag. It then moves the tile
        /// back into the depot slot it came from and puts PriorStorageContent, saved at purchase,
        /// back into the player's storage slot.
        /// </summary>
        private static void UndoBuyTileAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            BuyTileAction thisAction = (BuyTileAction) action;
            activeplayer.Silverlings += 2;
            activeplayer.UsedSilverlings = false;
            GameComponentController.UndoTransferTileFromDepotToPlayer(game, thisAction.TileDepotIndex
                , thisAction.TileSlot, activeplayer, thisAction.PriorStorageContent, thisAction.PlayerTileStorageIndex);
        }
        /// <summary>
        /// Buys one tile for 2 silverlings, at most once per round; ExecuteRoundStartAction resets
        /// UsedSilverlings. TileDepotIndex -1 means the central depot. Any other index needs
        /// Knowledge.AccessCastleDepot and selects game.TileDepots[index]. For example, a player
        /// with 3 silverlings and UsedSilverlings false buying from index -1 ends with 1 silverling
        /// and UsedSilverlings true.
        /// </summary>
        private static void ExecuteBuyTileAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            BuyTileAction thisAction = (BuyTileAction) action;

            // Both cost checks throw before anything changes, so a refused buy leaves the player's
            // silverlings and flag as they were.
            if (activeplayer.UsedSilverlings)
            {
                throw new Exception("Cant buy twice in a single round");
            }
            if (activeplayer.Silverlings < 2)
            {
                throw new Exception("Can't afford to buy");
            }
            TileDepot targetDepot = game.CentralDepot;
            if (thisAction.TileDepotIndex != -1)
            {
                if (!activeplayer.CollectedKnowledge.Contains(Knowledge.AccessCastleDepot))
                {
                    throw new Exception("Can't buy from any other piles than the center one without the proper knowledge");
                }
                // The knowledge use is shown only when it actually unlocks a side depot.
                messageManager.DisplayUseKnowledge(activeplayer.Id, Knowledge.AccessCastleDepot);
                targetDepot = game.TileDepots[thisAction.TileDepotIndex];
            }
            // Only membership is checked: the tile id must appear somewhere in the chosen depot's
            // TileIDs.
            if (!targetDepot.TileIDs.Contains(thisAction.TileId))
            {
                throw new Exception("Tile doesn't contain the tile requested");
            }
            // The action is pushed after validation, so a refused buy leaves no undo entry.
            game.UndoActionsBase.Add(thisAction);
            activeplayer.Silverlings -= 2;
            activeplayer.UsedSilverlings = true;
            messageManager.DisplayPlayerPayedSilverlings(activeplayer.Id, 2);
            // Saves the storage slot before it is overwritten, so undo can restore whatever tile
            // the bought one replaced, or -1 if the slot was empty.
            thisAction.PriorStorageContent = activeplayer.TileIDsStorage[thisAction.PlayerTileStorageIndex];
            GameComponentController.TransferTileFromDepotToPlayer(game, thisAction.TileDepotIndex
                ,thisAction.TileSlot, activeplayer, thisAction.TileId, thisAction.PlayerTileStorageIndex, messageManager);


            
            // Buying uses no die, so a buy can come from a player who already has no dice and is
            // already waiting for end-turn. That player is asked to end the turn again without
            // being moved between the lists a second time. A player with dice left is offered the
            // next move.
            if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                messageManager.InteractionEndTurn(activeplayer.Id);
            }
            else if(!activeplayer.HasAvailableDice())
            {
                messageManager.InteractionEndTurn(activeplayer.Id);
            }
            else
            {
                messageManager.InteractionPlayerTurn(activeplayer.Id);
            }
        }

        /// <summary>
        /// Restores the round saved when the castle bonus opened, which has no pending
        /// ActionToComplete, so the bonus is withdrawn.
        /// </summary>
        private static void UndoCastleAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            CastleAction thisAction = (CastleAction)action;
            game.RoundDescription = new ActiveRoundDescription(thisAction.UndoRoundDescription);
        }
        /// <summary>
        /// Opens a castle bonus by making this action the ActionToComplete. The die-less TakeTile,
        /// PlaceTile, SellGoods and TakeWorker actions throw only when ActionToComplete is set and
        /// is not a Castle, so this lets one of them run without a die. That action then clears
        /// ActionToComplete. CompleteAction has no Castle case, so the bonus is never completed
        /// there.
        /// </summary>
        private static void ExecuteCastleAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            CastleAction thisAction = (CastleAction) action;
            game.UndoActionsBase.Add(thisAction);
            // The snapshot is a copy of the round with ActionToComplete cleared, so undo returns
            // to the state just before the bonus with nothing pending.
            thisAction.UndoRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.UndoRoundDescription.ActionToComplete = null;
            game.RoundDescription.ActionToComplete = thisAction;
            messageManager.InteractionCastleBonusAction(activeplayer.Id, thisAction.BuildingField);
        }

        private static void UndoChangePlayerAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            // Restores the player id recorded when the change ran. The queue is left as it is.
            ChangePlayerAction thisAction = (ChangePlayerAction) action;
            game.CurrentPlayer = thisAction.OldPlayer;
        }

        /// <summary>
        /// Switches game.CurrentPlayer and continues the queue as the new player. DoFollowupAction
        /// receives game.Players[NewPlayer], so the next queued action runs for that player. In
        /// every queue built here, a ChangePlayerAction is followed by a PlayerTurnAction.
        /// </summary>
        private static void ExecuteChangePlayerAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            ChangePlayerAction thisAction = (ChangePlayerAction) action;
            game.UndoActionsBase.Add(thisAction);
            game.CurrentPlayer = thisAction.NewPlayer;
            // OldPlayer takes the id of the activeplayer passed in, which is the player the
            // previous action ran for.
            thisAction.OldPlayer = activeplayer.Id;
            DoFollowupAction(action, game, game.Players[thisAction.NewPlayer], messageManager);
        }

        /// <summary>
        /// Restores the round saved before the Continue cleared it. The steps the Continue queued
        /// are undone through their own undo entries.
        /// </summary>
        private static void UndoContinueAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            ContinueAction thisAction = (ContinueAction)action;
            game.RoundDescription = new ActiveRoundDescription(thisAction.oldRoundDescription);
        }
        /// <summary>
        /// Advances the game once nobody is awaited. ExecuteEndTurnAction queues it when both
        /// waiting lists are empty, and ExecuteRoundStartAction queues it behind the dice throws.
        /// It saves and resets the round, then queues the next step for the current GamePhase.
        /// </summary>
        private static void ExecuteContinueAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            ContinueAction thisAction = (ContinueAction)action;
            game.UndoActionsBase.Add(thisAction);
            thisAction.oldRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.oldRoundDescription.ActionToComplete = null;
            // The round is reset after its snapshot is taken, so undo can bring back exactly what
            // was pending before.
            game.RoundDescription.Clear();

            switch (game.GamePhase)
            {
                // In RoundStart, continuing means the dice are in. A RoundStartAction is parked
                // and CompleteRoundStartAction is called directly. That method acts only when
                // AwaitingInputFromPlayers is empty, and records into the most recent
                // RoundStartAction on the undo stack rather than into this new instance.
                case GamePhase.RoundStart:
                    game.RoundDescription.ActionToComplete = new RoundStartAction();
                    ActionController.CompleteRoundStartAction(game, activeplayer, messageManager);
                    break;
                // After map choice, each player's map id and first castle position are announced
                // in turn order. Then the first PhaseStartAction is queued.
                case GamePhase.ChooseMapPlaceCastle:
                    foreach (Player player in game.PlayerOrder.Select(x => game.Players[x]))
                    {
                        messageManager.DisplayMapAndCastleChoice(player.Id, player.Map.Id, player.Map.FirstCastlePos);
                    }
                        game.RoundDescription.EnqueuedActions.Add(new PhaseStartAction());
                    break;
                // During player turns, either a turn change to the next player plus a
                // PlayerTurnAction is queued, or the round, phase or game ends. CurrentRoundIndex
                // up to 4 queues another round start, so rounds run 1 to 5. After round 5, a
                // PhaseStartAction follows while CurrentPhaseIndex is at most 3. Otherwise final
                // scoring is queued. For example, round 5 of phase 4 leads to
                // ScoringAndEndGameAction.
                case GamePhase.PlayerTurn:
                    Player nextPlayer = game.Players[game.GetNextPlayerId(activeplayer.Id)];
                    if (nextPlayer.DiceAvailable[0] || activeplayer.DiceAvailable[1])
                    {
                        game.RoundDescription.EnqueuedActions.Add(new ChangePlayerAction() { NewPlayer = nextPlayer.Id });
                        game.RoundDescription.EnqueuedActions.Add(new PlayerTurnAction());
                    }
                    else if (game.CurrentRoundIndex <= 4)
                    {
                        game.RoundDescription.EnqueuedActions.Add(new RoundStartAction());
                    }
                    else if (game.CurrentPhaseIndex <= 3)
                    {
                        game.RoundDescription.EnqueuedActions.Add(new PhaseStartAction());
                    }
                    else
                    {
                        game.RoundDescription.EnqueuedActions.Add(new ScoringAndEndGameAction());
                    }
                    break;
            }
            // Pops whatever was just queued. In the RoundStart branch the queue may be empty here,
            // because CompleteRoundStartAction has already run its own follow-ups.
            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Drives the action queue one step. It appends the finished action's FollowUpActions to
        /// EnqueuedActions, then removes the head and runs it through CheckAndExecuteAction,
        /// preconditions included. Only one action runs per call. Chaining continues because many
        /// Execute and Complete methods call back here. game.StopContinuing halts everything,
        /// including the append. A null activeplayer leaves the queue as it is after the append.
        /// </summary>
        public static void DoFollowupAction(BVBActionBase action, Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            if (game.StopContinuing)
            {
                return;
            }
            // Follow-ups go behind anything already queued, so earlier queued work runs first.
            if (action.FollowUpActions != null &&
                action.FollowUpActions.Count > 0)
            {
                foreach (BVBActionBase followupAction in action.FollowUpActions)
                {
                    game.RoundDescription.EnqueuedActions.Add(followupAction);
                }
            }
            if (activeplayer != null && game.RoundDescription.EnqueuedActions.Count > 0)
            {
                // The queue is first in, first out. The head is removed before it runs, so a
                // handler that calls back here sees only the rest of the queue and never runs the
                // same entry twice.
                BVBActionBase followupAction = game.RoundDescription.EnqueuedActions.First();
                game.RoundDescription.EnqueuedActions.RemoveAt(0);
                ActionController.CheckAndExecuteAction(followupAction, game, activeplayer, messageManager);
            }
        }

        /// <summary>
        /// Pops the most recent entry from UndoActionsBase and reverses it; an empty stack does
        /// nothing. One call undoes one action. A round start followed by several throws and a
        /// Continue therefore takes one call per entry, newest first.
        /// </summary>
        public static void DoFollowupUndo(Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            if (game.UndoActionsBase.Count == 0)
            {
                return;
            }
            ActionBase undoAction = game.UndoActionsBase.Last();
            game.UndoActionsBase.RemoveAt(game.UndoActionsBase.Count - 1);
            // Undo methods apply player changes to the activeplayer passed here. The caller has to
            // pass the player the action ran for, which CheckAndExecuteAction recorded in
            // UndoPlayer.
            UndoAction(undoAction, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Makes the ending player current again and puts them back on the end-turn list. The local
        /// activeplayer is reassigned only to supply that id. A ContinueAction queued by the end
        /// turn is undone through its own entry.
        /// </summary>
        private static void UndoEndTurnAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            EndTurnAction thisAction = (EndTurnAction)action;
            game.CurrentPlayer = thisAction.UndoPlayer;
            activeplayer = game.Players[thisAction.UndoPlayer];
            game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
        }
        /// <summary>
        /// Confirms a player's end of turn and removes them from the end-turn list. When neither
        /// list awaits anyone, a ContinueAction is queued to advance the game. During map choice in
        /// Network or Local games, the next awaited player is given a map and prompted instead. In
        /// both cases DoFollowupAction runs last, and it runs nothing further when the queue is
        /// empty.
        /// </summary>
        private static void ExecuteEndTurnAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            EndTurnAction thisAction = (EndTurnAction)action;
            // The player id is recorded before any change, so undo can make that player current
            // again.
            thisAction.UndoPlayer = activeplayer.Id;
            game.UndoActionsBase.Add(thisAction);
            game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            TurnTimeHelper.SetPlayerTimeQuota(game, activeplayer.Id);
            if (game.AwaitingInputFromPlayers.Count == 0 && game.AwaitingEndTurnFromPlayers.Count == 0)
        {
                game.RoundDescription.EnqueuedActions.Add(new ContinueAction());
        }
            else if (game.GamePhase == GamePhase.ChooseMapPlaceCastle
                     && (game.MetaGameInfos.GameType == GameType.Network
                         || game.MetaGameInfos.GameType == GameType.Local))
            {
                // Maps 2 to 9 make up the pool. Each map already assigned to a player earlier in
                // PlayerOrder than playerToMove is removed, so under FlipSideChoice nobody draws a
                // map an earlier player holds. For example, if the first two players hold 4 and 7,
                // the third draws from 2, 3, 5, 6, 8 and 9.
                List<int> availableMaps= new List<int>() { 2, 3, 4, 5, 6, 7, 8, 9 };
                // Index 0 is the next player still to choose. ExecuteMapSideChoicePhaseAction
                // filled this list in PlayerOrder, and each castle placement removes its chooser.
                Player playerToMove = game.Players[game.AwaitingInputFromPlayers[0]];
                foreach (Guid id in game.PlayerOrder)
                {
                    if (playerToMove.Id == id)
                    {
                        break;
                    }
                    availableMaps.Remove(game.Players[id].OptionalMapID);
                }
                int assignedMapId = -1;
                // A new random map is drawn when RandomSetMapIndex is 0 or under FlipSideChoice.
                // Otherwise the id stored by an earlier draw is reused, so under RandomSetMap
                // every player after the first gets the same map as the first.
                if (game.RandomSetMapIndex == 0 || game.SetupRule == SetupRule.FlipSideChoice)
                {
                    int randMap = game.RandGenerator.Next(availableMaps.Count);
                    assignedMapId = availableMaps[randMap];
                    availableMaps.RemoveAt(randMap);
                    game.RandomSetMapIndex = assignedMapId;
                }
                else
                {
                    assignedMapId = game.RandomSetMapIndex;
                }

                // The assignment is stored on the player. ExecuteMapChoiceAndPlaceCastleAction
                // builds the map from it when the player picks the assigned map.
                playerToMove.OptionalMapID = assignedMapId;
                game.CurrentPlayer = playerToMove.Id;
                TurnTimeHelper.SetPlayerDueTime(game, playerToMove.Id);
                messageManager.InteractionChooseMapPlaceCastle(playerToMove.Id, assignedMapId);
            }
        // Runs the queued ContinueAction when the lists were empty. On the map-choice path nothing
        // is queued by this method.
        ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
            }

        /// <summary>
        /// Drops the player's map, which removes the castle placed on it, and moves the player from
        /// end-turn waiting back to input waiting so they can choose again.
        /// </summary>
        private static void UndoMapChoiceAndPlaceCastleAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            activeplayer.Map = null;
            game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
        }
        /// <summary>
        /// Builds the player's map and places the starting castle. SpecialMap false means map 1;
        /// true means the map id assigned earlier in OptionalMapID. RandomSetMap requires the
        /// assigned map. The castle field must be a Castle field, otherwise it throws before the
        /// action is pushed for undo.
        /// </summary>
        private static void ExecuteMapChoiceAndPlaceCastleAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            MapChoiceAndPlaceCastleAction thisAction = (MapChoiceAndPlaceCastleAction)action;
            if (!thisAction.SpecialMap
                && game.SetupRule == Model.SetupRule.RandomSetMap)
            {
                throw new Exception("Must select the special map in RandomSetMap Mode");
            }

            if (!thisAction.SpecialMap)
            {
                activeplayer.Map = GameComponentController.CreateMap(1);
            }
            else
            {
                activeplayer.Map = GameComponentController.CreateMap(activeplayer.OptionalMapID);
            }

            // The color check reads the map just created, so it has to come after the map is
            // built.
            if (activeplayer.Map.Fields[thisAction.CastleFieldIndex].FieldColor != FieldColor.Castle)
            {
                throw new Exception("Trying to place castle on a " + activeplayer.Map.Fields[thisAction.CastleFieldIndex].FieldColor + " field");
            }
            game.UndoActionsBase.Add(thisAction);

            // Marks the field with tile id 0 and updates each derived map structure to match.
            // FilledFields gets the square's bit, the field's region counts one more completed
            // field, and both reachable sets become the castle's neighbours. The neighbours are
            // all empty at this point, so the list and the bitboard agree.
            activeplayer.Map.Fields[thisAction.CastleFieldIndex].TileId = 0;
            activeplayer.Map.FilledFields.bb |= BB7x7.SINGLE_SQUARE[thisAction.CastleFieldIndex];
            activeplayer.Map.Regions[activeplayer.Map.Fields[thisAction.CastleFieldIndex].RegionId].NumberCompleted++;
            activeplayer.Map.FirstCastlePos = thisAction.CastleFieldIndex;
            activeplayer.Map.ReachableFieldIds =
                new List<int>(activeplayer.Map.Fields[thisAction.CastleFieldIndex].NeighborIds);
            activeplayer.Map.ReachableFieldBB = new BB7x7(BB7x7.NeighboringEmpty(activeplayer.Map.FilledFields));
            // The player is done with this phase and waits to end the turn. Their EndTurnAction
            // then hands a map to the next awaited player in Network and Local games.
            game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
            game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
            messageManager.InteractionEndTurn(activeplayer.Id);
        }

        /// <summary>
        /// Returns to StartPhase, restores the RandomSetMapIndex saved at execution, and resets
        /// every player's assigned map to -1.
        /// </summary>
        private static void UndoMapSideChoicePhaseAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            game.GamePhase = GamePhase.StartPhase;
            game.RandomSetMapIndex = ((MapSideChoicePhaseAction) action).UndoRandomSetMapIndex;
            for (int i = 0; i < game.PlayerOrder.Count; i++)
            {
                game.Players[game.PlayerOrder[i]].OptionalMapID = -1;
            }
        }
        /// <summary>
        /// Enters the map-choice phase and makes every player awaited, in PlayerOrder. In Network
        /// and Local games only the first player is given a map and prompted; ExecuteEndTurnAction
        /// hands out the rest one by one. In any other game type every player is given a map and
        /// prompted at once.
        /// </summary>
        private static void ExecuteMapSideChoicePhaseAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            var thisAction = (MapSideChoicePhaseAction) action;
            // The previous value is saved before any draw overwrites it, so undo can bring back an
            // unset 0.
            thisAction.UndoRandomSetMapIndex = game.RandomSetMapIndex;
            game.UndoActionsBase.Add(thisAction);
            // Maps 2 to 9 make up the pool. Under RandomSetMap map 1 is also a candidate, so the
            // single map shared by all players may be map 1.
            List<int> availableMaps = new List<int>() { 2, 3, 4, 5, 6, 7, 8, 9 };
            if (game.SetupRule == SetupRule.RandomSetMap)
            {
                availableMaps.Add(1);
            }
            game.GamePhase = GamePhase.ChooseMapPlaceCastle;
            messageManager.DisplayChangePhase(GamePhase.ChooseMapPlaceCastle);
            // A new list copied from PlayerOrder, so later removals do not change PlayerOrder.
            game.AwaitingInputFromPlayers = new List<Guid>(game.PlayerOrder);
            if (game.MetaGameInfos.GameType == GameType.Network
                || game.MetaGameInfos.GameType == GameType.Local)
            {
                Player firstToMove = game.Players[game.AwaitingInputFromPlayers[0]];
                int assignedMapId = -1;
                // Same rule as in ExecuteEndTurnAction: draw while RandomSetMapIndex is 0 or under
                // FlipSideChoice, otherwise reuse the stored id.
                if (game.RandomSetMapIndex == 0 || game.SetupRule == SetupRule.FlipSideChoice)
                {
                    int randMap = game.RandGenerator.Next(availableMaps.Count);
                    assignedMapId = availableMaps[randMap];
                    availableMaps.RemoveAt(randMap);
                    game.RandomSetMapIndex = assignedMapId;
                }
                else
                {
                    assignedMapId = game.RandomSetMapIndex;
                }
                firstToMove.OptionalMapID = assignedMapId;
                TurnTimeHelper.SetPlayerDueTime(game, firstToMove.Id);
                messageManager.InteractionChooseMapPlaceCastle(firstToMove.Id, assignedMapId);
                // Returning here leaves the other players awaited. Each of them is served later
                // from ExecuteEndTurnAction.
                return;
            }

            // Drawn maps leave availableMaps, so under FlipSideChoice each player gets a different
            // map. Under RandomSetMap the first draw is stored in RandomSetMapIndex and reused for
            // everyone else.
            for (int i = 0; i < game.PlayerOrder.Count; i++)
            {
                Player player = game.Players[game.PlayerOrder[i]];
                int assignedMapId = -1;
                if (game.RandomSetMapIndex == 0 || game.SetupRule == SetupRule.FlipSideChoice)
                {
                    int randMap = game.RandGenerator.Next(availableMaps.Count);
                    assignedMapId = availableMaps[randMap];
                    availableMaps.RemoveAt(randMap);
                    game.RandomSetMapIndex = assignedMapId;
                }
                else
                {
                    assignedMapId = game.RandomSetMapIndex;
                }
                player.OptionalMapID = assignedMapId;
                TurnTimeHelper.SetPlayerDueTime(game, player.Id);
                messageManager.InteractionChooseMapPlaceCastle(player.Id, assignedMapId);
            }
        }

        /// <summary>
        /// Subtracts exactly the score recorded at execution, so knowledge gained since then does
        /// not change the amount taken back.
        /// </summary>
        private static void UndoPastureAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PastureAction thisAction = (PastureAction)action;
            activeplayer.Score -= thisAction.gainedScore;
        }
        /// <summary>
        /// Scores one animal type in one region of the player's map. Each placed tile in the region
        /// whose AnimalType matches adds its AnimalAmount. Knowledge 7 adds 1 per matching tile and
        /// 1 more overall. For example, matching tiles with 3 and 2 animals give 5, or 5 + 2 + 1 =
        /// 8 with knowledge 7.
        /// </summary>
        private static void ExecutePastureAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PastureAction thisAction = (PastureAction)action;
            game.UndoActionsBase.Add(thisAction);
            Region region = activeplayer.Map.Regions[thisAction.RegionId];
            int gainedScore = 0;
            bool hasScoreKnowledge = activeplayer.CollectedKnowledge.Contains(7);
            messageManager.DisplayScoreAnimals(activeplayer.Id, thisAction.AnimalType, thisAction.RegionId);
            if (hasScoreKnowledge)
            {
                messageManager.DisplayUseKnowledge(activeplayer.Id, 7);
            }
            foreach (int fieldId in region.FieldIds)
            {
                Field field = activeplayer.Map.Fields[fieldId];
                // TileId -1 marks an empty field, which is skipped. Every other id is looked up in
                // game.AllTiles.
                if (field.TileId != -1)
                {
                    Tile tile = game.AllTiles[field.TileId];
                    if (tile.AnimalType == thisAction.AnimalType)
                    {
                        gainedScore += tile.AnimalAmount;
                        if (hasScoreKnowledge)
                        {
                            gainedScore++;
                        }
                    }
                }
            }
            // The extra point from knowledge 7 is given once, even when no tile in the region
            // matched.
            if (hasScoreKnowledge)
            {
                gainedScore++;
            }
            activeplayer.Score += gainedScore;
            // Recorded for UndoPastureAction, which subtracts exactly this amount.
            thisAction.gainedScore = gainedScore;
            messageManager.DisplayEarnScore(activeplayer.Id, gainedScore);

            // Pasture scoring ends with the usual turn check: a player out of dice moves to
            // end-turn waiting once; anyone else is prompted for the next move.
            if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                messageManager.InteractionEndTurn(activeplayer.Id);
            }
            else
            {
                messageManager.InteractionPlayerTurn(activeplayer.Id);
            }
        }

        /// <summary>
        /// Reverses a phase start. It restores the phase, steps CurrentPhaseIndex back, sets
        /// CurrentRoundIndex to 4, takes back the mine income, returns drawn tiles to their pools,
        /// reloads RoundGoods and copies the saved depots back.
        /// </summary>
        private static void UndoPhaseStartAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PhaseStartAction thisAction = (PhaseStartAction)action;
            game.GamePhase = thisAction.undoGamePhase;
            game.CurrentPhaseIndex--;
            game.CurrentRoundIndex = 4;

            foreach (Player player in game.Players.Values)
            {
                // Mine income is worked out again from the current MineFields count. It matches
                // what was paid as long as the player's mines have not changed since the phase
                // started.
                player.Silverlings -= player.MineFields.Count;
                if(player.CollectedKnowledge.Contains(2))
                {
                    player.Workers -= player.MineFields.Count;
                }
            }

            // These reads come before the depots are restored below, while the depots still hold
            // the tiles this phase start drew. Each position listed goes back to the pool it was
            // drawn from; for example TileDepots[0] slot 2 came from KnowledgeTilePool. Slots that
            // hold fixed ids are skipped.
            for (int i = 0; i < 4; i++)
            {
                game.BlackTilePool.Add(game.CentralDepot.TileIDs[i]);
            }
            // Mirrors the player-count tiers of execution: third slots and central slots 4 and 5
            // for three or more players, fourth slots and central slots 6 and 7 for four.
            if (game.Players.Count > 2)
            {
                game.KnowledgeTilePool.Add(game.TileDepots[0].TileIDs[2]);
                game.BuildingTilePool.Add(game.TileDepots[1].TileIDs[2]);
                game.PastureTilePool.Add(game.TileDepots[3].TileIDs[2]);
                game.BuildingTilePool.Add(game.TileDepots[4].TileIDs[2]);
                for (int i = 0; i < 2; i++)
                {
                    game.BlackTilePool.Add(game.CentralDepot.TileIDs[i + 4]);
                }
            }
            if (game.Players.Count > 3)
            {

                game.PastureTilePool.Add(game.TileDepots[0].TileIDs[3]);
                game.BuildingTilePool.Add(game.TileDepots[1].TileIDs[3]);
                game.KnowledgeTilePool.Add(game.TileDepots[2].TileIDs[3]);
                game.BuildingTilePool.Add(game.TileDepots[4].TileIDs[3]);
                for (int i = 0; i < 2; i++)
                {
                    game.BlackTilePool.Add(game.CentralDepot.TileIDs[i + 6]);
                }
            }

            // RoundGoods is reloaded from the PhaseGoods row of the phase index just restored.
            for (int i = 0; i < 5; i++)
            {
                game.RoundGoods[i] = game.PhaseGoods[game.CurrentPhaseIndex, i];
            }

            // Copies the depot contents saved at execution back into the live depots, including
            // their HasColor flags.
            for (int i = 0; i < 6; i++)
            {
                game.TileDepots[i].CopyFrom(thisAction.undoTileDepots[i]);
            }
            game.CentralDepot.CopyFrom(thisAction.undoCentralDepot);
        }
        /// <summary>
        /// Starts a new phase. It pays mine income, saves and clears the six tile depots and the
        /// central depot, refills them for the player count, loads the phase's goods into
        /// RoundGoods and queues the first RoundStartAction. Depot slots 0 and 1 are filled for any
        /// player count. Slot 2 and central slots 4 and 5 are added for three or more players, and
        /// slot 3 and central slots 6 and 7 for four.
        /// </summary>
        private static void ExecutePhaseStartAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PhaseStartAction thisAction = (PhaseStartAction)action;
            game.UndoActionsBase.Add(thisAction);
            // The old phase is saved before GamePhase is overwritten, so undo can return to it.
            thisAction.undoGamePhase = game.GamePhase;
            game.GamePhase = GamePhase.PhaseSetup;
            // The incremented index is stored, announced, and used below as the PhaseGoods row.
            // For example, going from phase 1 to 2 loads PhaseGoods row 2.
            int nextPhaseIndex = ++game.CurrentPhaseIndex;
            game.CurrentRoundIndex = 0;
            messageManager.DisplayNewPhase(nextPhaseIndex);

            foreach (Player player in game.Players.Values)
            {
                // Each mine field pays 1 silverling, and with knowledge 2 also 1 worker. For
                // example, 2 mines with knowledge 2 give 2 silverlings and 2 workers.
                if (player.MineFields.Count > 0)
                {
                    player.Silverlings += player.MineFields.Count;
                    messageManager.DisplayPlayerEarnedMineSilverlings(player.Id, new List<int>(player.MineFields));
                    if (player.CollectedKnowledge.Contains(2))
                    {
                        player.Workers += player.MineFields.Count;
                        messageManager.DisplayUseKnowledge(player.Id, 2);
                        messageManager.DisplayPlayerEarnedWorkers(player.Id, player.MineFields.Count);
            }
                }
            }

            // The array is new, so every element is null and gets a fresh TileDepot with four -1
            // slots before CopyFrom fills it. The live depot is cleared only after it has been
            // copied.
            thisAction.undoTileDepots = new TileDepot[6];
            for (int i = 0; i < 6; i++)
            {
                if (thisAction.undoTileDepots[i] == null)
                {
                    thisAction.undoTileDepots[i] = new TileDepot()
                    {
                        TileIDs = new[] { -1, -1, -1, -1 },
                        HasColor = new bool[6]
                    };
                }
                thisAction.undoTileDepots[i].CopyFrom(game.TileDepots[i]);
                game.TileDepots[i].Clear();
            }
            // The central snapshot is created only when the action has none yet. It has eight
            // slots to cover the four-player layout.
            if (thisAction.undoCentralDepot == null)
            {
                thisAction.undoCentralDepot = new TileDepot()
                {
                    TileIDs = new[] {-1, -1, -1, -1, -1, -1, -1, -1},
                    HasColor = new bool[6]
                };
            }
            thisAction.undoCentralDepot.CopyFrom(game.CentralDepot);
            game.CentralDepot.Clear();

            messageManager.DisplayClearDepots();
            // Each depot's first two slots get either a fixed tile id or the next tile from a
            // pool. HasColor records which colors each depot now offers.
            game.TileDepots[0].TileIDs[0] = 2;
            game.TileDepots[0].TileIDs[1] = GameComponentController.GetNextFromPile(game.BuildingTilePool);
            game.TileDepots[0].HasColor[(int)FieldColor.River] = true;
            game.TileDepots[0].HasColor[(int)FieldColor.City] = true; 

            game.TileDepots[1].TileIDs[0] = 0;
            game.TileDepots[1].TileIDs[1] = GameComponentController.GetNextFromPile(game.KnowledgeTilePool);
            game.TileDepots[1].HasColor[(int)FieldColor.Castle] = true;
            game.TileDepots[1].HasColor[(int)FieldColor.Knowledge] = true;

            game.TileDepots[2].TileIDs[0] = GameComponentController.GetNextFromPile(game.PastureTilePool);
            game.TileDepots[2].TileIDs[1] = GameComponentController.GetNextFromPile(game.BuildingTilePool);
            game.TileDepots[2].HasColor[(int)FieldColor.Pasture] = true;
            game.TileDepots[2].HasColor[(int)FieldColor.City] = true;

            game.TileDepots[3].TileIDs[0] = 2;
            game.TileDepots[3].TileIDs[1] = GameComponentController.GetNextFromPile(game.BuildingTilePool);
            game.TileDepots[3].HasColor[(int)FieldColor.River] = true;
            game.TileDepots[3].HasColor[(int)FieldColor.City] = true;


            game.TileDepots[4].TileIDs[0] = 4;
            game.TileDepots[4].TileIDs[1] = GameComponentController.GetNextFromPile(game.KnowledgeTilePool);
            game.TileDepots[4].HasColor[(int)FieldColor.Mountain] = true;
            game.TileDepots[4].HasColor[(int)FieldColor.Knowledge] = true;

            game.TileDepots[5].TileIDs[0] = GameComponentController.GetNextFromPile(game.BuildingTilePool);
            game.TileDepots[5].TileIDs[1] = GameComponentController.GetNextFromPile(game.PastureTilePool);
            game.TileDepots[5].HasColor[(int)FieldColor.City] = true;
            game.TileDepots[5].HasColor[(int)FieldColor.Pasture] = true;

            // The central depot takes four tiles from the black pool. Its colors are read from
            // each drawn tile instead of being fixed, because the black pool's tiles differ in
            // color.
            for (int i = 0; i < 4; i++)
            {
                int neededTileInfo = GameComponentController.GetNextFromPile(game.BlackTilePool);
                game.CentralDepot.TileIDs[i] = neededTileInfo;
                game.CentralDepot.HasColor[(int)game.AllTiles[neededTileInfo].Color] = true;
            }

            if (game.Players.Count > 2)
            {
                game.TileDepots[0].TileIDs[2] = GameComponentController.GetNextFromPile(game.KnowledgeTilePool);
                game.TileDepots[0].HasColor[(int)FieldColor.Knowledge] = true;

                game.TileDepots[1].TileIDs[2] = GameComponentController.GetNextFromPile(game.BuildingTilePool);
                game.TileDepots[1].HasColor[(int)FieldColor.City] = true;

                game.TileDepots[2].TileIDs[2] = 2;
                game.TileDepots[2].HasColor[(int)FieldColor.River] = true;

                game.TileDepots[3].TileIDs[2] = GameComponentController.GetNextFromPile(game.PastureTilePool);
                game.TileDepots[3].HasColor[(int)FieldColor.Pasture] = true;

                game.TileDepots[4].TileIDs[2] = GameComponentController.GetNextFromPile(game.BuildingTilePool);
                game.TileDepots[4].HasColor[(int)FieldColor.City] = true;

                // With exactly three players, depot 5 slot 2 holds fixed id 4 with Mountain in
                // phases 1 and 3, and fixed id 0 with Castle otherwise. With four players it
                // always holds 0 with Castle.
                if (game.Players.Count == 3)
                {
                    if(game.CurrentPhaseIndex == 1 || game.CurrentPhaseIndex == 3)
                    {
                        game.TileDepots[5].TileIDs[2] = 4;
                        game.TileDepots[5].HasColor[(int)FieldColor.Mountain] = true;
                    }
                    else
                    {
                        game.TileDepots[5].TileIDs[2] = 0;
                        game.TileDepots[5].HasColor[(int)FieldColor.Castle] = true;
                    }
                }
                else
                {
                    game.TileDepots[5].TileIDs[2] = 0;
                    game.TileDepots[5].HasColor[(int)FieldColor.Castle] = true;
                }
                for (int i = 0; i < 2; i++)
                {
                    int neededTileInfo = GameComponentController.GetNextFromPile(game.BlackTilePool);
                    game.CentralDepot.TileIDs[i + 4] = neededTileInfo;
                    game.CentralDepot.HasColor[(int)game.AllTiles[neededTileInfo].Color] = true;
                }
            }

            if (game.Players.Count > 3)
            {
                game.TileDepots[0].TileIDs[3] = GameComponentController.GetNextFromPile(game.PastureTilePool);
                game.TileDepots[0].HasColor[(int)FieldColor.Pasture] = true;

                game.TileDepots[1].TileIDs[3] = GameComponentController.GetNextFromPile(game.BuildingTilePool);
                game.TileDepots[1].HasColor[(int)FieldColor.City] = true;

                game.TileDepots[2].TileIDs[3] = GameComponentController.GetNextFromPile(game.KnowledgeTilePool);
                game.TileDepots[2].HasColor[(int)FieldColor.Knowledge] = true;

                game.TileDepots[3].TileIDs[3] = 4;
                game.TileDepots[3].HasColor[(int)FieldColor.Mountain] = true;

                game.TileDepots[4].TileIDs[3] = GameComponentController.GetNextFromPile(game.BuildingTilePool);
                game.TileDepots[4].HasColor[(int)FieldColor.City] = true;

                game.TileDepots[5].TileIDs[3] = 2;
                game.TileDepots[5].HasColor[(int)FieldColor.River] = true;

                for (int i = 0; i < 2; i++)
                {
                    int neededTileInfo = GameComponentController.GetNextFromPile(game.BlackTilePool);
                    game.CentralDepot.TileIDs[i + 6] = neededTileInfo;
                    game.CentralDepot.HasColor[(int)game.AllTiles[neededTileInfo].Color] = true;
            }
            }

            // The phase's five goods become the goods for its rounds. CompleteRoundStartAction
            // reads RoundGoods[CurrentRoundIndex - 1], so round 1 uses entry 0 and round 5 uses
            // entry 4.
            for (int i = 0; i < 5; i++)
            {
                game.RoundGoods[i] = game.PhaseGoods[game.CurrentPhaseIndex, i];
            }
            messageManager.DisplayPhaseSetup();
            // Once DoFollowupAction pops the queued RoundStartAction, round 1 starts right away.
            game.RoundDescription.EnqueuedActions.Add(new RoundStartAction());
            ActionController.DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Takes the freely placed tile back off the map, passing die index -1, and returns its id
        /// to the storage slot it came from. It then restores the round and makes the player
        /// awaited for input again.
        /// </summary>
        private static void UndoPlaceTileFreelyAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PlaceTileFreelyAction thisAction = (PlaceTileFreelyAction)action;
            // A skip with storage index -1 placed no tile, so only the round is restored.
            if (thisAction.PlayerTileStorageIndex != -1)
            {
                // The tile id is read from the field before UndoPlaceTile runs, so it can be put
                // back into storage afterwards.
                Tile removedTile = game.AllTiles[activeplayer.Map.Fields[thisAction.TargetPosition].TileId];
                GameComponentController.UndoPlaceTile(thisAction.PlayerTileStorageIndex,thisAction.TargetPosition,
                    game,activeplayer,-1, messageManager);
                activeplayer.TileIDsStorage[thisAction.PlayerTileStorageIndex] = removedTile.Id;
            }
            // Restoring the round brings back the queue as it was when the placement was answered,
            // with nothing pending.
            game.RoundDescription = new ActiveRoundDescription(thisAction.UndoRoundDescription);

            // The player may have been moved to end-turn waiting by the placement. Undo makes them
            // awaited for input again, and each list is checked first so the id appears at most
            // once.
            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }

        /// <summary>
        /// Refunds workers spent converting the die, takes the tile off the map and back into its
        /// storage slot, and frees the die again. The die's old value is restored only when workers
        /// changed it.
        /// </summary>
        private static void UndoPlaceTileAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PlaceTileAction thisAction = (PlaceTileAction)action;
            // The tile id is read before UndoPlaceTile clears the field.
            Tile removedTile = game.AllTiles[activeplayer.Map.Fields[thisAction.TargetPosition].TileId];
            activeplayer.Workers += thisAction.WorkersUsed;
            GameComponentController.UndoPlaceTile(thisAction.PlayerTileStorageIndex, thisAction.TargetPosition,
                game, activeplayer, thisAction.DieIndex, messageManager);
            activeplayer.TileIDsStorage[thisAction.PlayerTileStorageIndex] = removedTile.Id;
            if (thisAction.DieIndex != -1)
            {
                if (thisAction.WorkersUsed > 0)
                {
                    activeplayer.Dice[thisAction.DieIndex] = thisAction.UndoDieValue;
                }
                activeplayer.DiceAvailable[thisAction.DieIndex] = true;
            }

            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }
        /// <summary>
        /// Places a stored tile on the player's map. With a die, GetPlaceWorkerTileReq gives the
        /// workers needed to turn the die into the field's DieNumber. When any are needed, they are
        /// paid, the old die value is kept for undo and the die is rewritten. DieIndex -1 is
        /// allowed only while nothing is pending or a Castle bonus is pending, and then clears it.
        /// </summary>
        private static void ExecutePlaceTileAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PlaceTileAction thisAction = (PlaceTileAction)action;
            // All checks run before any change to workers, dice, the map or the undo stack, so a
            // refused placement leaves everything as it was.
            if (activeplayer.TileIDsStorage[thisAction.PlayerTileStorageIndex] == -1)
            {
                throw new Exception("No tile at storage location");
            }
            if (thisAction.DieIndex != -1  && !activeplayer.DiceAvailable[thisAction.DieIndex])
            {
                throw new Exception("Dice is not available!");
            }
            Tile selectedTile = game.AllTiles[activeplayer.TileIDsStorage[thisAction.PlayerTileStorageIndex]];
            Field targetField = activeplayer.Map.Fields[thisAction.TargetPosition];

            if (thisAction.DieIndex == -1 && game.RoundDescription.ActionToComplete != null && game.RoundDescription.ActionToComplete.Type != ActionType.Castle)
            {
                throw new Exception("Must use a die when action is not triggered by a castle");
            }
            // CheckPlaceTile runs before the worker cost is charged, so an illegal target fails
            // without spending anything.
            GameComponentController.CheckPlaceTile(thisAction.PlayerTileStorageIndex, thisAction.TargetPosition, game, activeplayer);
            if(thisAction.DieIndex != -1)
            {
                int workersReq = GameComponentController.GetPlaceWorkerTileReq(
                    activeplayer.Dice[thisAction.DieIndex], targetField.DieNumber, targetField.FieldColor, activeplayer, messageManager);
                if (workersReq > activeplayer.Workers)
                {
                    throw new Exception("Not enough workers to convert the die");
                }
                if (workersReq > 0)
                {
                    // For example, die 2 on a field numbered 4 with a cost of 2 workers: workers
                    // drop by 2, UndoDieValue becomes 2 and the die now reads 4.
                    thisAction.WorkersUsed = workersReq;
                    activeplayer.Workers -= workersReq;
                    thisAction.UndoDieValue = activeplayer.Dice[thisAction.DieIndex];
                    activeplayer.Dice[thisAction.DieIndex] = targetField.DieNumber;
                    messageManager.DisplayDieChanged(activeplayer.Id, thisAction.DieIndex, workersReq, targetField.DieNumber);
                }
            }
            game.UndoActionsBase.Add(thisAction);

            GameComponentController.PlaceTile(thisAction.PlayerTileStorageIndex, thisAction.TargetPosition,
                game, activeplayer, thisAction.DieIndex, messageManager);
            // The storage slot is emptied only after PlaceTile has read it.
            activeplayer.TileIDsStorage[thisAction.PlayerTileStorageIndex] = -1;
            if (thisAction.DieIndex != -1)
            {
                activeplayer.DiceAvailable[thisAction.DieIndex] = false;
            }
            else
            {
                // A placement without a die used up the castle bonus, so the bonus is cleared.
                game.RoundDescription.ActionToComplete = null;
            }

            // A placement can leave follow-ups queued. In that case the queue continues and the
            // turn prompt waits for them.
            if (game.RoundDescription.EnqueuedActions.Count == 0)
            {
                if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
                {
                    game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                    game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                    messageManager.InteractionEndTurn(activeplayer.Id);
                }
                else
                {
                    messageManager.InteractionPlayerTurn(activeplayer.Id);
                }
                return;
            }
            DoFollowupAction(action, game, activeplayer, messageManager);
        }
        /// <summary>
        /// Finishes the city-hall free placement from IntegerListReply: a storage index and target
        /// position, or -1 to skip. No die or workers are involved. The action is pushed for undo
        /// even when skipped, so undo restores the round in both cases.
        /// </summary>
        private static void CompletePlaceTileFreelyAction(Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            PlaceTileFreelyAction thisAction = (PlaceTileFreelyAction)game.RoundDescription.ActionToComplete;
            // Saved before the reply is applied, with nothing pending, so undo returns to the
            // round as it was before the placement was answered.
            thisAction.UndoRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.UndoRoundDescription.ActionToComplete = null;

            int tileStorageIndex = game.RoundDescription.IntegerListReply[0];
            thisAction.PlayerTileStorageIndex = tileStorageIndex;
            // A skip keeps PlayerTileStorageIndex at -1, which UndoPlaceTileFreelyAction checks
            // before touching the map.
            if (tileStorageIndex != -1)
            {
                int targetPosition = game.RoundDescription.IntegerListReply[1];
                thisAction.TargetPosition = targetPosition;
                if (activeplayer.TileIDsStorage[tileStorageIndex] == -1)
                {
                    throw new Exception("No tile at storage location");
                }
                // The same legality check as a normal placement, made before the tile is moved.
                GameComponentController.CheckPlaceTile(tileStorageIndex, targetPosition, game, activeplayer);
                GameComponentController.PlaceTile(tileStorageIndex, targetPosition,
                    game, activeplayer, -1, messageManager);
                activeplayer.TileIDsStorage[tileStorageIndex] = -1;
            }
            game.UndoActionsBase.Add(thisAction);
            // Clears the pending free placement so the next reply is not sent to it again.
            game.RoundDescription.ActionToComplete = null;

            if (game.RoundDescription.EnqueuedActions.Count == 0)
            {
                if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
                    {
                        game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                        game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                        messageManager.InteractionEndTurn(activeplayer.Id);
                    }
                    else
                    {
                        messageManager.InteractionPlayerTurn(activeplayer.Id);
                    }
                    return;
                }
            // With follow-ups queued, the finished free action is passed on so its FollowUpActions
            // are appended before the queue continues.
            ActionController.DoFollowupAction(thisAction, game, activeplayer, messageManager);
        }
        /// <summary>
        /// Only parks the action and asks for an IntegerList reply. Nothing is pushed for undo
        /// until CompletePlaceTileFreelyAction runs.
        /// </summary>
        private static void ExecutePlaceTileFreelyAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PlaceTileFreelyAction thisAction = (PlaceTileFreelyAction)action;
            game.RoundDescription.ActionToComplete = thisAction;
            game.RoundDescription.ReplyType = ReplyType.IntegerList;
            messageManager.InteractionPlaceTileFreely(activeplayer.Id, thisAction.BuildingField);
        }

        /// <summary>
        /// Restores the phase, the round and the awaited list saved at execution.
        /// </summary>
        private static void UndoPlayerTurnAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PlayerTurnAction thisAction = (PlayerTurnAction)action;
            game.GamePhase = thisAction.undoGamePhase;
            game.RoundDescription = new ActiveRoundDescription(thisAction.undoRoundDescription);
            game.AwaitingInputFromPlayers = thisAction.undoAwaitingInput;
        }
        /// <summary>
        /// Opens a turn for activeplayer, who after a ChangePlayerAction is the new current player.
        /// The round is saved and cleared. The player is made awaited with a due time if not
        /// already awaited, then prompted.
        /// </summary>
        private static void ExecutePlayerTurnAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            PlayerTurnAction thisAction = (PlayerTurnAction)action;
            game.UndoActionsBase.Add(thisAction);
            thisAction.undoGamePhase = game.GamePhase;
            game.GamePhase = GamePhase.PlayerTurn;
            thisAction.undoRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.undoRoundDescription.ActionToComplete = null;
            game.RoundDescription.Clear();
            // The awaited list is copied before it changes, so undo can bring back the list as it
            // was.
            thisAction.undoAwaitingInput = new List<Guid>(game.AwaitingInputFromPlayers);
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                TurnTimeHelper.SetPlayerDueTime(game, activeplayer.Id);
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
            messageManager.InteractionPlayerTurn(activeplayer.Id);
        }

        /// <summary>
        /// Reverses a round start. It restores the awaited list, removes the good added to the
        /// depot at the white die's value, and restores each player's UsedSilverlings. It also
        /// drops the History entry added for the round and steps the phase, round index, turn order
        /// and current player back.
        /// </summary>
        private static void UndoRoundStartAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            RoundStartAction thisAction = (RoundStartAction)action;
            game.AwaitingInputFromPlayers = new List<Guid>(thisAction.undoAwaitingInput);

            int whiteDieValue = thisAction.whiteDieValue;
            // undoGoodValue -1 means CompleteRoundStartAction never recorded a good into this
            // action, so no depot is touched.
            if (thisAction.undoGoodValue != -1)
            {
                game.GoodsDepots[whiteDieValue, thisAction.undoGoodValue]--;
            }
            // undoUsedSilverlings and the History entries follow the new order built at execution.
            // This loop must therefore run before PlayerOrder is restored below.
            for(int i = 0; i < game.PlayerOrder.Count; i++)
            {
                game.Players[game.PlayerOrder[i]].UsedSilverlings = thisAction.undoUsedSilverlings[i];
                game.Players[game.PlayerOrder[i]].HistoryList.RemoveAt(game.Players[game.PlayerOrder[i]].HistoryList.Count - 1);
            }

            game.GamePhase = thisAction.undoGamePhase;
            game.CurrentRoundIndex--;
            game.PlayerOrder = new List<Guid>(thisAction.undoPlayerOrder);
            // The last player in the restored order becomes current again.
            game.CurrentPlayer = game.PlayerOrder.Last();
        }
        /// <summary>
        /// Acts only once every die is in, that is when AwaitingInputFromPlayers is empty. It shows
        /// all dice and adds the round's good to the goods depot chosen by the start player's third
        /// die. It then queues a switch to the first player and their PlayerTurnAction. For
        /// example, in round 2 with a third die of 5, GoodsDepots[5, RoundGoods[1]] goes up by 1.
        /// </summary>
        private static void CompleteRoundStartAction(Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            // The new instance is used only when the undo stack holds no RoundStartAction. It is
            // never pushed, so nothing recorded into it can be undone.
            RoundStartAction thisAction = new RoundStartAction();
            for (int i = game.UndoActionsBase.Count - 1; i >= 0; i--)
            {
                // Searches from the top of the stack, so the values go into the RoundStartAction
                // of the current round.
                if (game.UndoActionsBase[i] is RoundStartAction)
                {
                    thisAction = (RoundStartAction)game.UndoActionsBase[i];
                    break;
                }
            }
            if (game.AwaitingInputFromPlayers.Count == 0)
            {
                for (int i = 0; i < game.PlayerOrder.Count; i++)
                {
                    Player player = game.Players[game.PlayerOrder[i]];
                    messageManager.DisplayDieResults(player.Id, new List<int>(player.Dice));
                }
                // Only the first player in order throws three dice, so the index 2 is read from
                // that player.
                int whiteDieValue = game.Players[game.PlayerOrder[0]].Dice[2];
                thisAction.whiteDieValue = whiteDieValue;
                // The good is recorded before the depot is changed, so UndoRoundStartAction can
                // decrement the same cell.
                thisAction.undoGoodValue = game.RoundGoods[game.CurrentRoundIndex - 1];
                game.GoodsDepots[whiteDieValue, game.RoundGoods[game.CurrentRoundIndex - 1]]++;
                messageManager.DisplayAddGoodToDepot(game.CurrentRoundIndex, whiteDieValue, game.RoundGoods[game.CurrentRoundIndex - 1]);

                game.RoundDescription.EnqueuedActions.Add(new ChangePlayerAction() { NewPlayer = game.PlayerOrder[0] });
                game.RoundDescription.EnqueuedActions.Add(new PlayerTurnAction());
                ActionController.DoFollowupAction(thisAction, game, activeplayer, messageManager);
            }
        }
        /// <summary>
        /// Starts a round. It increments CurrentRoundIndex, rebuilds PlayerOrder from the ship
        /// track, and for each player records a History entry and resets UsedSilverlings. It then
        /// queues a ThrowDieAction per player, three dice for the first and two for the others,
        /// followed by a ContinueAction. The throws run through DoFollowupAction, and the
        /// ContinueAction finally leads to CompleteRoundStartAction.
        /// </summary>
        private static void ExecuteRoundStartAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            RoundStartAction thisAction = (RoundStartAction)action;
            thisAction.undoGamePhase = game.GamePhase;
            game.UndoActionsBase.Add(thisAction);
            game.GamePhase = GamePhase.RoundStart;
            int roundNumber = ++game.CurrentRoundIndex;
            messageManager.DisplayNewRound(roundNumber);

            // The old order is copied before Clear, so undo and the change check below can compare
            // against it.
            thisAction.undoPlayerOrder = new List<Guid>(game.PlayerOrder);
            game.PlayerOrder.Clear();
            // Reads ship track positions from highest to lowest, and each position from its last
            // entry backwards. For example, ShipTrack[2] = [A] and ShipTrack[0] = [B, C] give A,
            // C, B. ExecuteStartGameAction inserts players at the front of position 0, so in the
            // first round this restores the sorted order.
            for (int i = game.ShipTrack.Length - 1; i >= 0; i--)
            {
                for (int j = game.ShipTrack[i].Count - 1; j >= 0; j--)
                {
                    game.PlayerOrder.Add(game.ShipTrack[i][j]);
                }
            }
            bool orderChanged = false;
            // Compares old and new order entry by entry. Both lists have the same length as long
            // as every player is on the ship track.
            for(int i = 0; i < game.PlayerOrder.Count; i++)
            {
                if (thisAction.undoPlayerOrder[i] != game.PlayerOrder[i])
                {
                    orderChanged = true;
                    break;
                }
            }
            if (orderChanged)
            {
                messageManager.DisplayPlayerOrderChanged(new List<Guid>(game.PlayerOrder));
            }

            // Every player becomes awaited again through their ThrowDieAction, so the list starts
            // empty here.
            thisAction.undoAwaitingInput = new List<Guid>(game.AwaitingInputFromPlayers);
            game.AwaitingInputFromPlayers.Clear();
            if (thisAction.undoUsedSilverlings == null)
            {
                thisAction.undoUsedSilverlings = new List<bool>();
            }

            for(int i = 0; i < game.PlayerOrder.Count; i++)
            {
                int numOfDice;
                if (i == 0)
                {
                    numOfDice = 3;
                }
                else
                {
                    numOfDice = 2;
                }
                Player player = game.Players[game.PlayerOrder[i]];
                // One History entry per player per round; UndoRoundStartAction removes the last
                // one.
                player.HistoryList.Add(new History(player, game));
                thisAction.undoUsedSilverlings.Add(player.UsedSilverlings);
                player.UsedSilverlings = false;
                // Each throw carries its player's id, because ExecuteThrowDieAction and
                // CompleteThrowDieAction act on that player rather than on activeplayer.
                game.RoundDescription.EnqueuedActions.Add(new ThrowDieAction() { DieAmount = numOfDice, PlayerId = player.Id });
            }
            // Queued behind all throws, so it runs only after every ThrowDieAction has been
            // completed and popped.
            game.RoundDescription.EnqueuedActions.Add(new ContinueAction());
            ActionController.DoFollowupAction(thisAction, game, activeplayer, messageManager);
        }
        
        /// <summary>
        /// Subtracts the end-game points and the last mine income, restores the phase and marks the
        /// game as not ended. Nothing was stored, so the amounts are worked out again. Score loses
        /// the current silverlings and half the workers before the mine income is taken back,
        /// because scoring counted them after that income was paid.
        /// </summary>
        private static void UndoScoringAndEndGameAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            ScoringAndEndGameAction thisAction = (ScoringAndEndGameAction)action;

            game.GamePhase = thisAction.undoGamePhase;
            game.MetaGameInfos.GameEnded = false;

            foreach (Player player in game.Players.Values)
            {
                player.Score -= player.Silverlings;
                player.Score -= player.Workers / 2;
                if (player.MineFields.Count > 0)
                {
                    player.Silverlings -= player.MineFields.Count;
                    if (player.CollectedKnowledge.Contains(2))
                    {
                        player.Workers -= player.MineFields.Count;
                    }
                }
                foreach (int tradeGoodsAmount in player.TradegoodsAmounts)
                {
                    player.Score -= tradeGoodsAmount;
                }
            }
        }
        /// <summary>
        /// Final scoring in PlayerOrder. Each player gets a last mine income, with knowledge 2 also
        /// workers. Then they score 1 point per trade good held, 1 per silverling and 1 per two
        /// workers, rounded down. For example, goods stacks of 2 and 3, 5 silverlings and 7 workers
        /// score 5 + 5 + 3 = 13. The action is then pushed and GameLogicController.EndPhase is
        /// called.
        /// </summary>
        private static void ExecuteScoringAndEndGameAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            ScoringAndEndGameAction thisAction = (ScoringAndEndGameAction)action;

            foreach (Guid id in game.PlayerOrder)
            {
                Player player = game.Players[id];
                if (player.MineFields.Count > 0)
                {
                    player.Silverlings += player.MineFields.Count;
                    messageManager.DisplayPlayerEarnedMineSilverlings(player.Id, new List<int>(player.MineFields));
                    if (player.CollectedKnowledge.Contains(2))
                    {
                        player.Workers += player.MineFields.Count;
                        messageManager.DisplayUseKnowledge(player.Id, 2);
                        messageManager.DisplayPlayerEarnedWorkers(player.Id, player.MineFields.Count);
                    }
                }
                int goodsScore = 0;
                foreach (int tradeGoodsAmount in player.TradegoodsAmounts)
                {
                    player.Score += tradeGoodsAmount;
                    goodsScore += tradeGoodsAmount;
                }
                // Silverlings and workers are counted after the mine income above, so that income
                // also scores.
                player.Score += player.Silverlings;
                player.Score += player.Workers / 2;
                messageManager.DisplayGameEndScoring(player.Id, goodsScore, player.Silverlings, player.Workers / 2);

            }
            game.UndoActionsBase.Add(thisAction);
            // The phase is saved before EndPhase runs, for UndoScoringAndEndGameAction.
            thisAction.undoGamePhase = game.GamePhase;
            GameLogicController.EndPhase(game, messageManager);
        }

        /// <summary>
        /// Handles a goods depot that offers more new goods types than the player has free slots.
        /// The reply must list exactly AmountToIgnore types to leave behind, none of which the
        /// player already holds. The remaining types are recorded in AmountTransferred and moved to
        /// the player. Unless this take is limited, knowledge 5 can queue a second, limited
        /// TakeGoodsAction at a neighbouring depot.
        /// </summary>
        private static void CompleteSelectGoodsToIgnoreAction(Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            SelectGoodsToIgnoreAction thisAction = (SelectGoodsToIgnoreAction)game.RoundDescription.ActionToComplete;

            List<int> intRep = game.RoundDescription.IntegerListReply;
            // For example, three new types and one free slot give AmountToIgnore 2, so the reply
            // must hold exactly two types.
            if (intRep.Count != thisAction.AmountToIgnore)
            {
                throw new Exception("GoodsToIgnore count doesn't match");
            }
            foreach (int goodsType in intRep)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (activeplayer.TradegoodsTypes[i] == goodsType)
                    {
                        throw new Exception("Cant ignore what you already have");
                    }
                }
            }
            game.UndoActionsBase.Add(thisAction);

            // Records the depot amount of every type not ignored, read before the transfer,
            // including types the player already held. The undo subtracts these amounts from the
            // player and returns them to the depot.
            thisAction.AmountTransferred = new int[6];
            for (int i = 0; i < 6; i++)
            {
                if (!intRep.Contains(i))
                {
                    thisAction.AmountTransferred[i] =
                        game.GoodsDepots[thisAction.DepotIndex, i];
                }
            }
            GameComponentController.TransferGoodsFromDepotToPlayer(thisAction.DepotIndex, activeplayer, game, intRep, messageManager);
            game.RoundDescription.ActionToComplete = null;
            // Saved after the pending action is cleared and before the knowledge-5 follow-up is
            // queued, so undo also drops that follow-up.
            thisAction.undoRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            if (!thisAction.Limited)
            {
                if (activeplayer.CollectedKnowledge.Contains(5))
                {
                    // (DepotIndex + 1) % 6 and (DepotIndex + 5) % 6 are the two neighbours on a
                    // ring of six depots. For example, depot 0's neighbours are 1 and 5.
                    if (game.HasGoods((thisAction.DepotIndex + 1) % 6)
                        || game.HasGoods((thisAction.DepotIndex + 5) % 6))
                    {
                        game.RoundDescription.EnqueuedActions.Add(new TakeGoodsAction()
                        {
                            Limited = true,
                            PreviousDepot = thisAction.DepotIndex
                        });
                    }
                }
            }
            // Without a follow-up the player's turn resumes; otherwise the queued limited take
            // runs next and parks for its own reply.
            if (game.RoundDescription.EnqueuedActions.Count == 0)
            {
                game.RoundDescription.ActionToComplete = null;
                if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
                {
                    game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                    game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                    messageManager.InteractionEndTurn(activeplayer.Id);
                }
                else
                {
                    messageManager.InteractionPlayerTurn(activeplayer.Id);
                }
        }
            else
            {
                ActionController.DoFollowupAction(thisAction, game, activeplayer, messageManager);
            }
        }
        /// <summary>
        /// Restores the round, then for each type that was moved finds its slot in TradegoodsTypes
        /// and subtracts the amount. A slot that reaches 0 is freed with -1, and the goods go back
        /// to the depot. Each transferred type has to still be in the player's storage.
        /// </summary>
        private static void UndoSelectGoodsToIgnoreAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            SelectGoodsToIgnoreAction thisAction = (SelectGoodsToIgnoreAction)action;
            game.RoundDescription = new ActiveRoundDescription(thisAction.undoRoundDescription);

            for(int i = 0; i < 6; i++)
            {
                if (thisAction.AmountTransferred[i] > 0)
                {
                    int typeLoc = Array.IndexOf(activeplayer.TradegoodsTypes, i);
                    activeplayer.TradegoodsAmounts[typeLoc] -= thisAction.AmountTransferred[i];
                    if(activeplayer.TradegoodsAmounts[typeLoc] == 0)
                    {
                        activeplayer.TradegoodsTypes[typeLoc] = -1;
                    }
                    game.GoodsDepots[thisAction.DepotIndex, i] += thisAction.AmountTransferred[i];
                }
            }
            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }
        /// <summary>
        /// Only parks the action, asks for an IntegerList reply and tells the player how many types
        /// to leave behind.
        /// </summary>
        private static void ExecuteSelectGoodsToIgnoreAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            SelectGoodsToIgnoreAction thisAction = (SelectGoodsToIgnoreAction)action;
            game.RoundDescription.ActionToComplete = thisAction;
            game.RoundDescription.ReplyType = ReplyType.IntegerList;
            messageManager.InteractionSelectGoodsToIgnore(activeplayer.Id, thisAction.DepotIndex, thisAction.AmountToIgnore);
        }

        /// <summary>
        /// Reverses a free sale by working out again what it paid. That is AmountSold times the
        /// player count in score, plus 3 with knowledge 15 when this was the first sale of that
        /// type, plus AmountSold with knowledge 25. It also takes back 1 silverling, or 2 with
        /// knowledge 3, and 1 worker with knowledge 4. The goods return to their storage slot.
        /// </summary>
        private static void UndoSellGoodsFreelyAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            SellGoodsFreelyAction thisAction = (SellGoodsFreelyAction) action;
            // A declined sale (storage index -1) sold nothing, so only the round is restored.
            if (thisAction.GoodsStorageIndex != -1)
            {
                int goodsType = thisAction.GoodType;
                activeplayer.TradegoodsTypes[thisAction.GoodsStorageIndex] = thisAction.GoodType;

                int scoreEarned = thisAction.AmountSold * game.Players.Count;
                // Checked before SoldgoodsAmounts is reduced below, so equality with AmountSold
                // means this sale was the only one of that type.
                if (activeplayer.CollectedKnowledge.Contains(15) && activeplayer.SoldgoodsAmounts[goodsType] == thisAction.AmountSold)
                {
                    scoreEarned += 3;
                }
                if (activeplayer.CollectedKnowledge.Contains(25))
                {
                    scoreEarned += thisAction.AmountSold;
                }
                activeplayer.Score -= scoreEarned;

                activeplayer.SoldgoodsAmounts[goodsType] -= thisAction.AmountSold;
                activeplayer.TradegoodsAmounts[thisAction.GoodsStorageIndex] = thisAction.AmountSold;
                int silverEarned = 1;
                if (activeplayer.CollectedKnowledge.Contains(3))
                {
                    silverEarned = 2;
                }
                activeplayer.Silverlings -= silverEarned;
                if (activeplayer.CollectedKnowledge.Contains(4))
                {
                    activeplayer.Workers -= 1;
                }
            }
            // The round is restored whether or not anything was sold.
            game.RoundDescription = new ActiveRoundDescription(thisAction.UndoRoundDescription);

            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }

        /// <summary>
        /// Does the same reversal as the free sale, plus the die. Workers spent converting the die
        /// are refunded, the die value is restored if it was changed, and the die is freed. A sale
        /// without a die, made through a castle bonus, restores the round instead. Here the
        /// knowledge-15 test runs after SoldgoodsAmounts is reduced, so 0 means it was the first
        /// sale of that type.
        /// </summary>
        private static void UndoSellGoodsAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            SellGoodsAction thisAction = (SellGoodsAction)action;
            int goodsType = thisAction.GoodType;
            activeplayer.Workers += thisAction.WorkersUsed;

            activeplayer.TradegoodsTypes[thisAction.GoodsStorageIndex] = thisAction.GoodType;
            activeplayer.SoldgoodsAmounts[goodsType] -= thisAction.AmountSold;
            activeplayer.TradegoodsAmounts[thisAction.GoodsStorageIndex] = thisAction.AmountSold;
            int scoreEarned = thisAction.AmountSold * game.Players.Count;
            if (activeplayer.CollectedKnowledge.Contains(15) && activeplayer.SoldgoodsAmounts[goodsType] == 0)
            {
                scoreEarned += 3;
            }
            if (activeplayer.CollectedKnowledge.Contains(25))
            {
                scoreEarned += thisAction.AmountSold;
            }
            activeplayer.Score -= scoreEarned;

            int silverEarned = 1;
            if (activeplayer.CollectedKnowledge.Contains(3))
            {
                silverEarned = 2;
            }
            activeplayer.Silverlings -= silverEarned;

            if (activeplayer.CollectedKnowledge.Contains(4))
            {
                activeplayer.Workers -= 1;
            }
            // A sale with a die touched only the die; a sale without one also cleared the castle
            // bonus, so the saved round brings the bonus back.
            if (thisAction.DieIndex != -1)
            {
                if (thisAction.WorkersUsed > 0)
                {
                    activeplayer.Dice[thisAction.DieIndex] = thisAction.UndoDieValue;
                }
                activeplayer.DiceAvailable[thisAction.DieIndex] = true;
            }
            else
            {
                game.RoundDescription = new ActiveRoundDescription(thisAction.UndoRoundDescription);
            }

            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }
        /// <summary>
        /// Sells the whole stack in one storage slot. Score is the amount times the player count,
        /// plus 3 with knowledge 15 on the first sale of that type, plus the amount with knowledge
        /// 25. The sale also pays 1 silverling, or 2 with knowledge 3, and 1 worker with knowledge
        /// 4. For example, selling 3 goods in a four-player game as a first sale with knowledge 15
        /// scores 12 + 3 = 15. A die must match the goods type or be converted with workers.
        /// </summary>
        private static void ExecuteSellGoodsAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            SellGoodsAction thisAction = (SellGoodsAction)action;
            // All checks, including the worker cost, come before the action is pushed, so a
            // refused sale leaves no undo entry and no change.
            if (activeplayer.TradegoodsTypes[thisAction.GoodsStorageIndex] == -1)
            {
                throw new Exception("No goods in the designated storage!");
            }
            if (thisAction.DieIndex != -1 && !activeplayer.DiceAvailable[thisAction.DieIndex])
            {
                throw new Exception("Dice is not available!");
            }
            int goodsType = activeplayer.TradegoodsTypes[thisAction.GoodsStorageIndex];

            if (thisAction.DieIndex == -1 && game.RoundDescription.ActionToComplete != null && game.RoundDescription.ActionToComplete.Type != ActionType.Castle)
            {
                throw new Exception("Must use a die when action is not triggered by a castle");
            }
            if (thisAction.DieIndex != -1)
            {
                int workersReq = GameComponentController.GetGoodsWorkersReq(
                    activeplayer.Dice[thisAction.DieIndex], goodsType, activeplayer, messageManager);
                if (workersReq > activeplayer.Workers)
                {
                    throw new Exception("Not enough workers to concert the die");
                }
                if (workersReq > 0)
                {
                    thisAction.WorkersUsed = workersReq;
                    activeplayer.Workers -= workersReq;
                    thisAction.UndoDieValue = activeplayer.Dice[thisAction.DieIndex];
                    // A converted die now reads the goods type itself.
                    activeplayer.Dice[thisAction.DieIndex] = goodsType;
                    messageManager.DisplayDieChanged(activeplayer.Id, thisAction.DieIndex, workersReq, goodsType);
                }
            }
            game.UndoActionsBase.Add(thisAction);
            messageManager.DisplaySellGoods(activeplayer.Id, thisAction.GoodsStorageIndex, thisAction.DieIndex);
            // Type and amount are recorded for undo before the slot is emptied.
            thisAction.GoodType = activeplayer.TradegoodsTypes[thisAction.GoodsStorageIndex];
            thisAction.AmountSold = activeplayer.TradegoodsAmounts[thisAction.GoodsStorageIndex];
            thisAction.UndoRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.UndoRoundDescription.ActionToComplete = null;
            // The type is cleared first, but the amount is still read from TradegoodsAmounts
            // below. It is zeroed only after it has been scored and added to SoldgoodsAmounts.
            activeplayer.TradegoodsTypes[thisAction.GoodsStorageIndex] = -1;
            int scoreEarned = activeplayer.TradegoodsAmounts[thisAction.GoodsStorageIndex] * game.Players.Count;
            // SoldgoodsAmounts is still the count before this sale, so 0 marks the first sale of
            // this type.
            if (activeplayer.CollectedKnowledge.Contains(15) && activeplayer.SoldgoodsAmounts[goodsType] == 0)
            {
                scoreEarned += 3;
                messageManager.DisplayUseKnowledge(activeplayer.Id, 15);
            }
            if (activeplayer.CollectedKnowledge.Contains(25))
            {
                scoreEarned += activeplayer.TradegoodsAmounts[thisAction.GoodsStorageIndex];
                messageManager.DisplayUseKnowledge(activeplayer.Id, 25);
            }
            messageManager.DisplayEarnScore(activeplayer.Id, scoreEarned);
            activeplayer.Score += scoreEarned;
            activeplayer.SoldgoodsAmounts[goodsType] += activeplayer.TradegoodsAmounts[thisAction.GoodsStorageIndex];
            activeplayer.TradegoodsAmounts[thisAction.GoodsStorageIndex] = 0;
            int silverEarned = 1;
            if (activeplayer.CollectedKnowledge.Contains(3))
            {
                silverEarned = 2;
                messageManager.DisplayUseKnowledge(activeplayer.Id, 3);
            }
            activeplayer.Silverlings += silverEarned;
            messageManager.DisplayPlayerEarnedSilverlings(activeplayer.Id, silverEarned);

            if (activeplayer.CollectedKnowledge.Contains(4))
            {
                messageManager.DisplayUseKnowledge(activeplayer.Id, 4);
                activeplayer.Workers += 1;
                messageManager.DisplayPlayerEarnedWorkers(activeplayer.Id, 1);
            }

            if (thisAction.DieIndex != -1)
            {
                activeplayer.DiceAvailable[thisAction.DieIndex] = false;
            }
            else
            {
                game.RoundDescription.ActionToComplete = null;
            }
            if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                messageManager.InteractionEndTurn(activeplayer.Id);
            }
            else
            {
                messageManager.InteractionPlayerTurn(activeplayer.Id);
            }
        }
        /// <summary>
        /// Finishes a warehouse free sale from IntegerReply: a storage index to sell from, or -1 to
        /// decline. It scores and pays like ExecuteSellGoodsAction but needs no die or workers. The
        /// action is pushed in both cases. The round snapshot is taken after the sale.
        /// </summary>
        private static void CompleteSellGoodsFreelyAction(Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            SellGoodsFreelyAction thisAction = (SellGoodsFreelyAction)game.RoundDescription.ActionToComplete;

            int intRep = game.RoundDescription.IntegerReply;
            thisAction.GoodsStorageIndex = intRep;
            if (intRep != -1)
            {
                // A storage slot whose type is -1 is empty and cannot be sold from.
                if (activeplayer.TradegoodsTypes[intRep] == -1)
                {
                    throw new Exception("No goods in the designated storage!");
                }
                int goodsType = activeplayer.TradegoodsTypes[intRep];
                thisAction.GoodType = goodsType;
                messageManager.DisplaySellGoods(activeplayer.Id, intRep, -1);
                activeplayer.TradegoodsTypes[intRep] = -1;
                // The amount is saved for undo while the slot still holds it.
                thisAction.AmountSold = activeplayer.TradegoodsAmounts[intRep];
                int scoreEarned = activeplayer.TradegoodsAmounts[intRep] * game.Players.Count;
                if (activeplayer.CollectedKnowledge.Contains(15) && activeplayer.SoldgoodsAmounts[goodsType] == 0)
                {
                    scoreEarned += 3;
                    messageManager.DisplayUseKnowledge(activeplayer.Id, 15);
                }
                if (activeplayer.CollectedKnowledge.Contains(25))
                {
                    scoreEarned += activeplayer.TradegoodsAmounts[intRep];
                    messageManager.DisplayUseKnowledge(activeplayer.Id, 25);
                }
                messageManager.DisplayEarnScore(activeplayer.Id, scoreEarned);
                activeplayer.Score += scoreEarned;
                activeplayer.SoldgoodsAmounts[goodsType] += activeplayer.TradegoodsAmounts[intRep];
                activeplayer.TradegoodsAmounts[intRep] = 0;
                int silverEarned = 1;
                if (activeplayer.CollectedKnowledge.Contains(3))
                {
                    silverEarned = 2;
                    messageManager.DisplayUseKnowledge(activeplayer.Id, 3);
                }
                activeplayer.Silverlings += silverEarned;
                messageManager.DisplayPlayerEarnedSilverlings(activeplayer.Id, silverEarned);

                if (activeplayer.CollectedKnowledge.Contains(4))
                {
                    messageManager.DisplayUseKnowledge(activeplayer.Id, 4);
                    activeplayer.Workers += 1;
                    messageManager.DisplayPlayerEarnedWorkers(activeplayer.Id, 1);
                }
            }
            game.UndoActionsBase.Add(thisAction);
            thisAction.UndoRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.UndoRoundDescription.ActionToComplete = null;
            // The pending free sale is cleared so the next reply is not sent to it again.
            game.RoundDescription.ActionToComplete = null;
            if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                messageManager.InteractionEndTurn(activeplayer.Id);
            }
            else
            {
                messageManager.InteractionPlayerTurn(activeplayer.Id);
            }
        }
        /// <summary>
        /// Only parks the action, asks for a single Integer reply and sends the triggering field
        /// with the prompt.
        /// </summary>
        private static void ExecuteSellGoodsFreelyAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            SellGoodsFreelyAction thisAction = (SellGoodsFreelyAction) action;
            game.RoundDescription.ActionToComplete = thisAction;
            game.RoundDescription.ReplyType = ReplyType.Integer;
            messageManager.InteractionSellGoodsFreely(activeplayer.Id, thisAction.BuildingField);
        }

        /// <summary>
        /// Moves the player one ship track position down, searching from the highest position, then
        /// makes them awaited for input again. The player has to be above position 0, as they are
        /// after an upgrade.
        /// </summary>
        private static void UndoShipUpgradeAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            for (int i = game.ShipTrack.Length - 1; i >= 0; i--)
            {
                if (game.ShipTrack[i].Contains(activeplayer.Id))
                {
                    game.ShipTrack[i].Remove(activeplayer.Id);
                    game.ShipTrack[i - 1].Add(activeplayer.Id);
                    break;
                }
            }

            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }
        /// <summary>
        /// Moves the player up one ship track position and appends them to the end of that
        /// position's list. ExecuteRoundStartAction reads each position backwards, so the latest
        /// arrival goes ahead of players already there. It throws when the player is already on the
        /// last position. No die or cost is handled here.
        /// </summary>
        private static void ExecuteShipUpgradeAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            ShipUpgradeAction thisAction = (ShipUpgradeAction)action;
            game.UndoActionsBase.Add(thisAction);
            for (int i = game.ShipTrack.Length - 1; i >= 0; i--)
            {
                if (game.ShipTrack[i].Contains(activeplayer.Id))
                {
                    // Only positions below the last can move up; the last position has nowhere to
                    // go.
                    if (i < game.ShipTrack.Length - 1)
                    {
                        game.ShipTrack[i].Remove(activeplayer.Id);
                        game.ShipTrack[i + 1].Add(activeplayer.Id);
                        messageManager.DisplayAdvanceOnShipTrack(activeplayer.Id, i + 1);
                        break;
                    }
                    throw new Exception("How did I get more than 6 ships?");
                }
            }
            // Follow-ups may be queued here, so the turn prompt is sent only when the queue is
            // empty.
            if (game.RoundDescription.EnqueuedActions.Count == 0)
            {
                if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
                {
                    game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                    game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                    messageManager.InteractionEndTurn(activeplayer.Id);
                }
                else
                {
                    messageManager.InteractionPlayerTurn(activeplayer.Id);
                }
                return;
            }
            DoFollowupAction(action, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Sets up a new game. activeplayer becomes current, PhaseGoods gets 5 by 5 random goods,
        /// and PlayerOrder is taken from PlayerGuidsSorted. Each player receives 3 random goods, 1
        /// silverling and as many workers as their position counted from 1 (1, 2, 3, 4), and joins
        /// ship track position 0. BasicSetup gives everyone map 1 with the castle already placed
        /// and queues the first phase. The other two setup rules queue the map side choice first.
        /// </summary>
        private static void ExecuteStartGameAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            StartGameAction thisAction = (StartGameAction)action;
            game.UndoActionsBase.Add(thisAction);
            game.CurrentPlayer = activeplayer.Id;

            // Five phases of five goods each, drawn before the players' starting goods.
            // ExecutePhaseStartAction copies row CurrentPhaseIndex into RoundGoods.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    game.PhaseGoods[i, j] = GameComponentController.GetRandomGoodLeft(
                        game.GoodsLeft, game.RandGenerator);
                }
            }

            // A copy, so later changes to PlayerOrder leave PlayerGuidsSorted unchanged.
            game.PlayerOrder = new List<Guid>(game.PlayerGuidsSorted);
            for (int i = 0; i < game.PlayerOrder.Count; i++)
            {
                Player player = game.Players[game.PlayerOrder[i]];
                for (int j = 0; j < 3; j++)
                {
                    PlayerController.AddGoodToPlayer(player,
                                                     GameComponentController.GetRandomGoodLeft(game.GoodsLeft, game.RandGenerator));
                }
                player.Silverlings = 1;
                player.Workers = i + 1;
                // Inserting at the front reverses the order on position 0. ExecuteRoundStartAction
                // reads positions backwards, which gives back PlayerOrder.
                game.ShipTrack[0].Insert(0, player.Id);
            }

            switch (game.SetupRule)
            {
                    case SetupRule.BasicSetup:
                    for (int i = 0; i < game.PlayerOrder.Count; i++)
                    {
                        Player player = game.Players[game.PlayerOrder[i]];
                        player.Map = GameComponentController.CreateMap(1);
                        // On the normal map the castle starts on field 24, the centre of the 7x7
                        // grid. The castle marking matches ExecuteMapChoiceAndPlaceCastleAction.
                        player.Map.Fields[24].TileId = 0;
                        player.Map.FilledFields.bb |= BB7x7.SINGLE_SQUARE[24];
                        player.Map.Regions[player.Map.Fields[24].RegionId].NumberCompleted++;
                        player.Map.FirstCastlePos = 24;
                        player.Map.ReachableFieldIds =
                            new List<int>(player.Map.Fields[24].NeighborIds);
                        player.Map.ReachableFieldBB = new BB7x7(BB7x7.NeighboringEmpty(player.Map.FilledFields));
                    }
                        game.RoundDescription.EnqueuedActions.Add(new PhaseStartAction());
                    break;
                    case SetupRule.FlipSideChoice:
                    case SetupRule.RandomSetMap:
                        // Both map-choice rules go through the same phase action, which checks
                        // SetupRule for the pool and the draws.
                        game.RoundDescription.EnqueuedActions.Add(new MapSideChoicePhaseAction());
                    break;
            }
            ActionController.DoFollowupAction(thisAction, game, activeplayer, messageManager);
        }

        /// <summary>
        /// Finishes a take-goods choice from IntegerReply, the goods depot index 0 to 5. A limited
        /// take, queued through knowledge 5, has to be next to PreviousDepot on the ring of six. It
        /// counts the goods types in the depot that the player does not hold yet. If there are more
        /// of them than free storage slots, a SelectGoodsToIgnoreAction is queued; otherwise
        /// everything in the depot is taken.
        /// </summary>
        private static void CompleteTakeGoodsAction(Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeGoodsAction thisAction = (TakeGoodsAction)game.RoundDescription.ActionToComplete;
            // Saved before the reply is applied, with nothing pending, so undo returns to the
            // prompt's round.
            thisAction.undoRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.undoRoundDescription.ActionToComplete = null;

            int intRep = game.RoundDescription.IntegerReply;
            thisAction.DepotIndex = intRep;

            // Both checks throw before the action is pushed, so an invalid choice leaves no undo
            // entry.
            if (!game.HasGoods(intRep))
                {
                throw new Exception("No goods in the selected depot");
                }
            if (thisAction.Limited)
            {
                // Differences of 1 or -1 are direct neighbours, and 5 or -5 wrap around the ring.
                // For example, PreviousDepot 5 with reply 0 gives -5.
                if (intRep - thisAction.PreviousDepot != 1
                    && intRep - thisAction.PreviousDepot != -1
                    && intRep - thisAction.PreviousDepot != 5
                    && intRep - thisAction.PreviousDepot != -5)
                {
                    throw new Exception("Depot too far from the previous one");
                }
            }
            game.UndoActionsBase.Add(thisAction);
            
            // Types the player already holds need no new slot and are not counted.
            int numTakeableGoods = 0;
            for (int i = 0; i < 6; i++)
            {
                if (game.GoodsDepots[intRep, i] > 0)
                {
                    bool found = false;
                    for (int j = 0; j < 3; j++)
                    {
                        if (activeplayer.TradegoodsTypes[j] == i)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        numTakeableGoods++;
                    }
                }
            }

            int numFreeTradeSlots = 0;
            for (int i = 0; i < 3; i++)
            {
                if (activeplayer.TradegoodsTypes[i] == -1)
                {
                    numFreeTradeSlots++;
                }
            }
            // For example, a depot with types 1, 2 and 4, a player holding type 2 and one free
            // slot: 2 new types against 1 free slot, so AmountToIgnore is 1.
            if (numFreeTradeSlots < numTakeableGoods)
            {
                game.RoundDescription.EnqueuedActions.Add(new SelectGoodsToIgnoreAction()
                {
                    DepotIndex = intRep,
                    AmountToIgnore = numTakeableGoods - numFreeTradeSlots,
                    Limited = thisAction.Limited
                });
            }
            else
            {
                // AmountTransferred stays null on the ignore path, and UndoTakeGoodsAction then
                // skips the goods. The queued SelectGoodsToIgnoreAction records its own transfer.
                thisAction.AmountTransferred = new int[6];
                for (int i = 0; i < 6; i++)
                {
                    thisAction.AmountTransferred[i] =
                        game.GoodsDepots[thisAction.DepotIndex, i];
                }
                GameComponentController.TransferGoodsFromDepotToPlayer(intRep, activeplayer, game, new List<int>(), messageManager);

                if (!thisAction.Limited)
                {
                    if (activeplayer.CollectedKnowledge.Contains(5))
                    {
                        // The same ring neighbours as in CompleteSelectGoodsToIgnoreAction, with
                        // the wrap written out; depot 0's neighbours are 5 and 1.
                        int previousDepot = intRep - 1;
                        if (previousDepot < 0)
                        {
                            previousDepot = 5;
                        }
                        int nextDepot = intRep + 1;
                        if (nextDepot > 5)
                        {
                            nextDepot = 0;
                        }
                        if (game.HasGoods(previousDepot) || game.HasGoods(nextDepot))
                        {
                            game.RoundDescription.EnqueuedActions.Add(new TakeGoodsAction()
                            {
                                Limited = true,
                                PreviousDepot = intRep
                            });
                        }
                    }
                }
            }
            // ActionToComplete is cleared only on this path. A queued follow-up replaces it when
            // it parks itself for its reply.
            if (game.RoundDescription.EnqueuedActions.Count == 0)
            {
                game.RoundDescription.ActionToComplete = null;
                if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
                {
                    game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                    game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                    messageManager.InteractionEndTurn(activeplayer.Id);
                }
                else
                {
                    messageManager.InteractionPlayerTurn(activeplayer.Id);
                }
            }
            else
            {
                ActionController.DoFollowupAction(thisAction,game,activeplayer,messageManager);
            }
        }
        /// <summary>
        /// Returns each transferred type from the player's slot to the depot, freeing slots that
        /// reach 0. Types no longer found in the player's storage are skipped. It then restores the
        /// round and makes the player awaited again.
        /// </summary>
        private static void UndoTakeGoodsAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeGoodsAction thisAction = (TakeGoodsAction) action;
            if (thisAction.AmountTransferred != null)
            {
                for (int i = 0; i < 6; i++)
                {
                    if (thisAction.AmountTransferred[i] > 0)
                    {
                        int typeLoc = Array.IndexOf(activeplayer.TradegoodsTypes, i);
                        if (typeLoc != -1)
                        {
                            activeplayer.TradegoodsAmounts[typeLoc] -= thisAction.AmountTransferred[i];
                            if (activeplayer.TradegoodsAmounts[typeLoc] == 0)
                            {
                                activeplayer.TradegoodsTypes[typeLoc] = -1;
                            }
                            game.GoodsDepots[thisAction.DepotIndex, i] += thisAction.AmountTransferred[i];
                        }
                    }
                }
            }
            game.RoundDescription = new ActiveRoundDescription(thisAction.undoRoundDescription);
            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }
        /// <summary>
        /// Only parks the action and asks for a single Integer reply. Limited and PreviousDepot go
        /// to the client so it can offer only neighbouring depots.
        /// </summary>
        private static void ExecuteTakeGoodsAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeGoodsAction thisAction = (TakeGoodsAction)action;
            game.RoundDescription.ActionToComplete = thisAction;
            game.RoundDescription.ReplyType = ReplyType.Integer;
            messageManager.InteractionTakeGoods(activeplayer.Id, thisAction.Limited, thisAction.PreviousDepot);
        }

        /// <summary>
        /// Returns the tile and the displaced storage content when a tile was taken, then restores
        /// the round and makes the player awaited again.
        /// </summary>
        private static void UndoTakeTileFreelyAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeTileFreelyAction thisAction = (TakeTileFreelyAction)action;
            // A declined take (depot -1) moved no tile.
            if (thisAction.TileDepotIndex != -1)
            {
                GameComponentController.UndoTransferTileFromDepotToPlayer(game, thisAction.TileDepotIndex
                    , thisAction.TileSlotIndex, activeplayer, thisAction.PriorStorageContent, thisAction.PlayerTileStorageIndex);
            }
            game.RoundDescription = new ActiveRoundDescription(thisAction.PriorRoundDescription);
            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }
        /// <summary>
        /// Refunds workers spent converting the die and returns the tile to its depot slot together
        /// with the storage content it replaced. A die is freed, and its value restored when
        /// workers changed it. A take without a die restores the round instead, which brings back
        /// the castle bonus.
        /// </summary>
        private static void UndoTakeTileAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeTileAction thisAction = (TakeTileAction)action;
            activeplayer.Workers += thisAction.WorkersUsed;
            GameComponentController.UndoTransferTileFromDepotToPlayer(game, thisAction.TileDepotIndex
                ,thisAction.TileSlotIndex,activeplayer,thisAction.PriorStorageContent, thisAction.PlayerTileStorageIndex);
            if(thisAction.DieIndex != -1)
            {
                if (thisAction.WorkersUsed > 0)
                {
                    activeplayer.Dice[thisAction.DieIndex] = thisAction.UndoDieValue;
                }
                activeplayer.DiceAvailable[thisAction.DieIndex] = true;
            }
            else
            {
                game.RoundDescription = new ActiveRoundDescription(thisAction.PriorRoundDescription);
            }
            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }
        /// <summary>
        /// Takes a tile from one of the six depots into a storage slot. A die must match the depot
        /// index or be converted with workers through GetTakeTileWorkersReq. A converted die then
        /// reads TileDepotIndex. Here TileDepotIndex always addresses game.TileDepots, unlike the
        /// central depot reached with -1 in a purchase.
        /// </summary>
        private static void ExecuteTakeTileAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeTileAction thisAction = (TakeTileAction)action;
            // All checks, including the worker cost, come before the action is pushed, so a
            // refused take leaves no change.
            if (!(game.TileDepots[thisAction.TileDepotIndex].TileIDs.Contains(thisAction.TileId)))
            {
                throw new Exception("Tile doesn't contain the tile requested");
            }
            if (thisAction.DieIndex != -1  && !activeplayer.DiceAvailable[thisAction.DieIndex])
            {
                throw new Exception("Dice is not available!");
            }

            if (thisAction.DieIndex == -1 && game.RoundDescription.ActionToComplete != null && game.RoundDescription.ActionToComplete.Type != ActionType.Castle)
            {
                throw new Exception("Must use a die when action is not triggered by a castle");
            }
            if (thisAction.DieIndex != -1)
            {
                int workersReq = GameComponentController.GetTakeTileWorkersReq(
                    activeplayer.Dice[thisAction.DieIndex], thisAction.TileDepotIndex, activeplayer, messageManager);
                if (workersReq > activeplayer.Workers)
                {
                    throw new Exception("Not enough workers to concert the die");
                }
                if (workersReq > 0)
                {
                    thisAction.WorkersUsed = workersReq;
                    activeplayer.Workers -= workersReq;
                    thisAction.UndoDieValue = activeplayer.Dice[thisAction.DieIndex];
                    activeplayer.Dice[thisAction.DieIndex] = thisAction.TileDepotIndex;
                    messageManager.DisplayDieChanged(activeplayer.Id, thisAction.DieIndex, workersReq, thisAction.TileDepotIndex);
                }
            }
            game.UndoActionsBase.Add(thisAction);
            // Whatever was in the target storage slot is kept, so undo can put it back.
            thisAction.PriorStorageContent = activeplayer.TileIDsStorage[thisAction.PlayerTileStorageIndex];
            thisAction.PriorRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.PriorRoundDescription.ActionToComplete = null;
            messageManager.DisplayTakeTile(activeplayer.Id, thisAction.DieIndex, thisAction.PlayerTileStorageIndex,
                thisAction.TileDepotIndex, thisAction.TileId, thisAction.TileSlotIndex);
            GameComponentController.TransferTileFromDepotToPlayer(game, thisAction.TileDepotIndex, 
                thisAction.TileSlotIndex, activeplayer, thisAction.TileId, thisAction.PlayerTileStorageIndex, messageManager);
            if (thisAction.DieIndex != -1)
            {
                activeplayer.DiceAvailable[thisAction.DieIndex] = false;
            }
            else
            {
                game.RoundDescription.ActionToComplete = null;
            }
            if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                messageManager.InteractionEndTurn(activeplayer.Id);
            }
            else
            {
                messageManager.InteractionPlayerTurn(activeplayer.Id);
            }
        }

        /// <summary>
        /// Finishes a building's free tile take from IntegerListReply: depot, tile id, storage slot
        /// and tile slot, or -1 to decline. It checks that the depot holds the tile and then moves
        /// it. No die or worker is used. The action is pushed for undo in both cases.
        /// </summary>
        private static void CompleteTakeTileFreelyAction(Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeTileFreelyAction thisAction = (TakeTileFreelyAction)game.RoundDescription.ActionToComplete;
            int tileDepotIndex = game.RoundDescription.IntegerListReply[0];
            thisAction.TileDepotIndex = tileDepotIndex;
            // A decline keeps TileDepotIndex at -1, which UndoTakeTileFreelyAction checks before
            // moving any tile.
            if (tileDepotIndex != -1)
            {
                int tileIndex = game.RoundDescription.IntegerListReply[1];
                thisAction.TileId = tileIndex;
                int storageIndex = game.RoundDescription.IntegerListReply[2];
                thisAction.PlayerTileStorageIndex = storageIndex;
                int tileSlotIndex = game.RoundDescription.IntegerListReply[3];
                thisAction.TileSlotIndex = tileSlotIndex;

                if (!(game.TileDepots[tileDepotIndex].TileIDs.Contains(tileIndex)))
                {
                    throw new Exception("Tile doesn't contain the tile requested");
                }

                thisAction.PriorStorageContent = activeplayer.TileIDsStorage[thisAction.PlayerTileStorageIndex];

                messageManager.DisplayTakeTile(activeplayer.Id, -1, storageIndex,
                    tileDepotIndex, tileIndex, tileSlotIndex);
                GameComponentController.TransferTileFromDepotToPlayer(game, tileDepotIndex,
                    tileSlotIndex, activeplayer, tileIndex, storageIndex, messageManager);
            }
            game.UndoActionsBase.Add(thisAction);
            // The round is saved after the take, with nothing pending.
            thisAction.PriorRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.PriorRoundDescription.ActionToComplete = null;

            game.RoundDescription.ActionToComplete = null;
            if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                messageManager.InteractionEndTurn(activeplayer.Id);
        }
            else
            {
                messageManager.InteractionPlayerTurn(activeplayer.Id);
        }
        }
        /// <summary>
        /// Only parks the action and asks for an IntegerList reply. The allowed Types and the
        /// triggering field go with the prompt.
        /// </summary>
        private static void ExecuteTakeTileFreelyAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeTileFreelyAction thisAction = (TakeTileFreelyAction)action;
            game.RoundDescription.ActionToComplete = thisAction;
            game.RoundDescription.ReplyType = ReplyType.IntegerList;
            messageManager.InteractionTakeTileFreely(activeplayer.Id, thisAction.Types, thisAction.BuildingField);
        }


        /// <summary>
        /// Works out the gain again from current knowledge: 2 workers, or 4 with knowledge 14, and
        /// 1 silverling with knowledge 13. A die is freed; a take without a die restores the round,
        /// which brings back the castle bonus.
        /// </summary>
        private static void UndoTakeWorkerAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeWorkerAction thisAction = (TakeWorkerAction) action;

            int workersWon = 2;
            if (activeplayer.CollectedKnowledge.Contains(14))
            {
                workersWon = 4;
            }
            activeplayer.Workers -= workersWon;

            if (activeplayer.CollectedKnowledge.Contains(13))
            {
                activeplayer.Silverlings -= 1;
            }
            if (thisAction.DieIndex != -1)
            {
                activeplayer.DiceAvailable[thisAction.DieIndex] = true;
            }
            else
            {
                game.RoundDescription = new ActiveRoundDescription(thisAction.PriorRoundDescription);
            }
            if (game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingEndTurnFromPlayers.Remove(activeplayer.Id);
            }
            if (!game.AwaitingInputFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Add(activeplayer.Id);
            }
        }
        /// <summary>
        /// Uses any die, whatever its value, to gain 2 workers, or 4 with knowledge 14, plus 1
        /// silverling with knowledge 13. Without a die it uses up the castle bonus and saves the
        /// round for undo first.
        /// </summary>
        private static void ExecuteTakeWorkerAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            TakeWorkerAction thisAction = (TakeWorkerAction)action;

            if (thisAction.DieIndex == -1 && game.RoundDescription.ActionToComplete != null && game.RoundDescription.ActionToComplete.Type != ActionType.Castle)
            {
                throw new Exception("Must use a die when action is not triggered by a castle");
            }
            if (thisAction.DieIndex != -1 && !activeplayer.DiceAvailable[thisAction.DieIndex])
            {
                throw new Exception("Dice is not available!");
            }
            game.UndoActionsBase.Add(thisAction);
            messageManager.DisplayTakeWorker(activeplayer.Id, thisAction.DieIndex);

            int workersWon = 2;
            if (activeplayer.CollectedKnowledge.Contains(14))
            {
                workersWon = 4;
                messageManager.DisplayUseKnowledge(activeplayer.Id, 14);
            }
            activeplayer.Workers += workersWon;
            messageManager.DisplayPlayerEarnedWorkers(activeplayer.Id, workersWon);

            if (activeplayer.CollectedKnowledge.Contains(13))
            {
                activeplayer.Silverlings += 1;
                messageManager.DisplayUseKnowledge(activeplayer.Id, 13);
                messageManager.DisplayPlayerEarnedSilverlings(activeplayer.Id, 1);
            }
            if (thisAction.DieIndex != -1)
            {
                activeplayer.DiceAvailable[thisAction.DieIndex] = false;
            }
            else
            {
                // The round is saved only on the path without a die, which is the only path where
                // UndoTakeWorkerAction restores it.
                thisAction.PriorRoundDescription = new ActiveRoundDescription(game.RoundDescription);
                thisAction.PriorRoundDescription.ActionToComplete = null;
                game.RoundDescription.ActionToComplete = null;

            }
            if (!activeplayer.HasAvailableDice() && !game.AwaitingEndTurnFromPlayers.Contains(activeplayer.Id))
            {
                game.AwaitingInputFromPlayers.Remove(activeplayer.Id);
                game.AwaitingEndTurnFromPlayers.Add(activeplayer.Id);
                messageManager.InteractionEndTurn(activeplayer.Id);
        }
            else
            {
                messageManager.InteractionPlayerTurn(activeplayer.Id);
            }
        }

        /// <summary>
        /// Restores the dice from before the throw and marks both dice unavailable. It makes the
        /// player awaited again and restores the round saved when the throw was requested, which
        /// holds the later queued actions and nothing pending.
        /// </summary>
        private static void UndoThrowDieAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            ThrowDieAction thisAction = (ThrowDieAction)action;
            game.Players[thisAction.PlayerId].Dice = new int[thisAction.PriorDieAmount];
            game.Players[thisAction.PlayerId].DiceAvailable = new[] {false, false};
            for (int i = 0; i < thisAction.PriorDieAmount; i++)
            {
                game.Players[thisAction.PlayerId].Dice[i] = thisAction.PriorDieResults[i];
            }
            game.AwaitingInputFromPlayers.Add(thisAction.PlayerId);
            game.RoundDescription = new ActiveRoundDescription(thisAction.undoRoundDescription);
        }
        /// <summary>
        /// Accepts the dice from IntegerListReply, which must hold exactly DieAmount values. It
        /// saves the previous dice for undo, makes both dice available, stops awaiting the player
        /// and continues the queue as that player. The player comes from PlayerId, not
        /// activeplayer.
        /// </summary>
        private static void CompleteThrowDieAction(Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            ThrowDieAction thisAction = (ThrowDieAction)game.RoundDescription.ActionToComplete;
            List<int> intRep = game.RoundDescription.IntegerListReply;
            if (intRep.Count != thisAction.DieAmount)
            {
                throw new Exception("Wrong amount of die thrown");
            }
            Player player = game.Players[thisAction.PlayerId];
            thisAction.PriorDieAmount = player.Dice.Length;
            thisAction.PriorDieResults = new int[thisAction.PriorDieAmount];
            for (int i = 0; i < thisAction.PriorDieAmount; i++)
            {
                thisAction.PriorDieResults[i] = player.Dice[i];
            }
            player.Dice = intRep.ToArray();
            // There are only two availability flags, even for the start player's three dice. The
            // third die is read only as the round's goods depot index in CompleteRoundStartAction.
            player.DiceAvailable = new[] {true, true};
            game.AwaitingInputFromPlayers.Remove(player.Id);
            game.UndoActionsBase.Add(thisAction);
            DoFollowupAction(thisAction,game,player,messageManager);
        }
        /// <summary>
        /// Requests a throw. An AI player gets a parked action and is asked to throw. For anyone
        /// else the dice are rolled here with game.RandGenerator and finished at once through
        /// CompleteAction, so the round-start throws run on without waiting.
        /// </summary>
        private static void ExecuteThrowDieAction(BVBActionBase action, Game game, 
            Player activeplayer, IBVBMessageManager messageManager)
        {
            ThrowDieAction thisAction = (ThrowDieAction)action;
            // Saved before this throw parks itself, so undo returns to a round that still holds
            // the later queued throws and the ContinueAction.
            thisAction.undoRoundDescription = new ActiveRoundDescription(game.RoundDescription);
            thisAction.undoRoundDescription.ActionToComplete = null;

            if (!game.AwaitingInputFromPlayers.Contains(thisAction.PlayerId))
            {
                game.AwaitingInputFromPlayers.Add(thisAction.PlayerId);
            }
            

            game.RoundDescription.ReplyType = ReplyType.IntegerList;
            game.RoundDescription.ActionToComplete = thisAction;

            if (game.Players[thisAction.PlayerId].IsAI)
            {
                messageManager.InteractionThrowDice(thisAction.PlayerId, thisAction.DieAmount);
            }
            else
            {
                game.RoundDescription.IntegerListReply =
                    GameComponentController.ThrowDie(thisAction.DieAmount, game.RandGenerator);
                CompleteAction(game, game.Players[thisAction.PlayerId], messageManager);
            }
        }

        /// <summary>
        /// The one entry point for running an action. If any precondition fails, the action is
        /// skipped and the queue moves on. Otherwise UndoPlayer is recorded and the action is sent
        /// on by Type; unknown types throw. Execute methods throw on invalid input, so callers must
        /// expect exceptions. Those that validate before pushing onto UndoActionsBase leave no undo
        /// entry when they throw.
        /// </summary>
        public static void CheckAndExecuteAction(BVBActionBase action, Game game,
            Player activeplayer, IBVBMessageManager messageManager)
        {
            if (action.Preconditions != null)
            {
                foreach (Model.Preconditions.PreconditionBase precondition in action.Preconditions)
                {
                    if (!PreconditionController.EvaluatePrecondition(precondition, game, activeplayer, false))
                    {
                        // A fresh OptionalAction is passed, so DoFollowupAction appends its
                        // follow-ups, if any, instead of those of the skipped action.
                        ActionController.DoFollowupAction(new OptionalAction(), game, activeplayer, messageManager);
                        return;
                    }
                }
            }

            // RequestUndo reverses the action for the player it was done for.
            action.UndoPlayer = activeplayer.Id;
            switch (action.Type)
            {
                case ActionType.Continue:
                    ActionController.ExecuteContinueAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.StartGame:
                    ActionController.ExecuteStartGameAction(action, game,activeplayer, messageManager);
                    return;
                case ActionType.ScoringAndEndGame:
                    ActionController.ExecuteScoringAndEndGameAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.PhaseStart:
                    ActionController.ExecutePhaseStartAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.MapSideChoicePhase:
                    ActionController.ExecuteMapSideChoicePhaseAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.MapChoiceAndPlaceCastle:
                    ActionController.ExecuteMapChoiceAndPlaceCastleAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EndTurn:
                    ActionController.ExecuteEndTurnAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.RoundStart:
                    ActionController.ExecuteRoundStartAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ChangePlayer:
                    ActionController.ExecuteChangePlayerAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PlayerTurn:
                    ActionController.ExecutePlayerTurnAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.TakeTile:
                    ActionController.ExecuteTakeTileAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PlaceTile:
                    ActionController.ExecutePlaceTileAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.SellGoods:
                    ActionController.ExecuteSellGoodsAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.TakeWorker:
                    ActionController.ExecuteTakeWorkerAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.BuyTile:
                    ActionController.ExecuteBuyTileAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.Building:
                    ActionController.ExecuteBuildingAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.ShipUpgrade:
                    ActionController.ExecuteShipUpgradeAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.Pasture:
                    ActionController.ExecutePastureAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.Castle:
                    ActionController.ExecuteCastleAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.SellGoodsFreely:
                    ActionController.ExecuteSellGoodsFreelyAction(action, game,activeplayer, messageManager);
                    break;
                case ActionType.TakeTileFreely:
                    ActionController.ExecuteTakeTileFreelyAction(action, game,activeplayer, messageManager);
                    break;
                case ActionType.PlaceTileFreely:
                    ActionController.ExecutePlaceTileFreelyAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.TakeGoods:
                    ActionController.ExecuteTakeGoodsAction(action, game,activeplayer, messageManager);
                    break;
                case ActionType.SelectGoodsToIgnore:
                    ActionController.ExecuteSelectGoodsToIgnoreAction(action, game,activeplayer, messageManager);
                    break;
                case ActionType.ThrowDie:
                    ActionController.ExecuteThrowDieAction(action, game, activeplayer, messageManager);
                    return;
                    default:
                    throw new Exception("Action of type " + action.Type + " not implemented.");
            }
        }

        /// <summary>
        /// Sends an undo entry by Type to its Undo method. Entries are cast to BVBActionBase, and
        /// types without a case throw.
        /// </summary>
        public static void UndoAction(ActionBase ac, Game game, Player activeplayer, IBVBMessageManager messageManager)
        {
            BVBActionBase action = (BVBActionBase) ac;
            switch (action.Type)
            {
                case ActionType.Continue:
                    ActionController.UndoContinueAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.ScoringAndEndGame:
                    ActionController.UndoScoringAndEndGameAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.PhaseStart:
                    ActionController.UndoPhaseStartAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.MapSideChoicePhase:
                    ActionController.UndoMapSideChoicePhaseAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.MapChoiceAndPlaceCastle:
                    ActionController.UndoMapChoiceAndPlaceCastleAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.EndTurn:
                    ActionController.UndoEndTurnAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.RoundStart:
                    ActionController.UndoRoundStartAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.ChangePlayer:
                    ActionController.UndoChangePlayerAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.PlayerTurn:
                    ActionController.UndoPlayerTurnAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.TakeTile:
                    ActionController.UndoTakeTileAction(action, game,activeplayer, messageManager);
                    break;
                case ActionType.PlaceTile:
                    ActionController.UndoPlaceTileAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.SellGoods:
                    ActionController.UndoSellGoodsAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.TakeWorker:
                    ActionController.UndoTakeWorkerAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.BuyTile:
                    ActionController.UndoBuyTileAction(action, game,activeplayer, messageManager);
                    break;
                case ActionType.Building:
                    ActionController.UndoBuildingAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.ShipUpgrade:
                    ActionController.UndoShipUpgradeAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.Pasture:
                    ActionController.UndoPastureAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.Castle:
                    ActionController.UndoCastleAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.SellGoodsFreely:
                    ActionController.UndoSellGoodsFreelyAction(action, game, activeplayer, messageManager);
                    return;
                case ActionType.TakeTileFreely:
                    ActionController.UndoTakeTileFreelyAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.PlaceTileFreely:
                    ActionController.UndoPlaceTileFreelyAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.TakeGoods:
                    ActionController.UndoTakeGoodsAction(action, game, activeplayer, messageManager);
                    break;
                case ActionType.SelectGoodsToIgnore:
                    ActionController.UndoSelectGoodsToIgnoreAction(action, game, activeplayer, messageManager);
                    break;
                    case ActionType.ThrowDie:
                    ActionController.UndoThrowDieAction(action, game, activeplayer, messageManager);
                    return;
                    default:
                    throw new Exception("Action of type " + action.Type + " not implemented.");
            }
        }
        #endregion ExecuteActions

        #region CompleteAction
        /// <summary>
        /// Finishes the parked ActionToComplete once the reply fields of RoundDescription are
        /// filled; ActionToComplete must be set. Cases exist for the actions that park for a reply,
        /// plus RoundStart, which ExecuteContinueAction parks. A pending Castle bonus has no case
        /// here and is used up by a die-less action instead.
        /// </summary>
        public static void CompleteAction(Game game, Player activeplayer, IBVBMessageManager messageManager)
        {

            switch (game.RoundDescription.ActionToComplete.Type)
            {
                case ActionType.RoundStart:
                    ActionController.CompleteRoundStartAction(game, activeplayer, messageManager);
                    return;
                case ActionType.SellGoodsFreely:
                    ActionController.CompleteSellGoodsFreelyAction(game, activeplayer, messageManager);
                    break;
                case ActionType.TakeTileFreely:
                    ActionController.CompleteTakeTileFreelyAction(game, activeplayer, messageManager);
                    break;
                case ActionType.PlaceTileFreely:
                    ActionController.CompletePlaceTileFreelyAction(game, activeplayer, messageManager);
                    break;
                case ActionType.TakeGoods:
                    ActionController.CompleteTakeGoodsAction(game, activeplayer, messageManager);
                    break;
                case ActionType.SelectGoodsToIgnore:
                    ActionController.CompleteSelectGoodsToIgnoreAction(game, activeplayer, messageManager);
                    break;
                case ActionType.ThrowDie:
                    ActionController.CompleteThrowDieAction(game, activeplayer, messageManager);
                    break;
                default:
                    throw new Exception("Action of type " + game.RoundDescription.ActionToComplete + " not implemented.");
            }
        }
        #endregion CompleteAction
    }
}
