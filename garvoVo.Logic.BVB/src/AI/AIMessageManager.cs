/*
 * Connects an AI player to the game engine in both directions. Outgoing Request* calls send the
 * AI's chosen moves to GameLogicController, together with the shared game and this manager.
 * Incoming Interaction* prompts go to the Ai object with the same game and manager, so the AI can
 * answer by calling a Request* method on it. Display* events hold no logic and at most write a
 * trace line. ContinueGame moves the engine forward through ActionController and uses
 * RunningCommand to block re-entry from the callbacks this produces.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;

namespace garvoVo.Logic.BVB.AI
{
    /// <summary>
    /// The AI player's link to the game. Request* calls go to GameLogicController, Interaction*
    /// prompts go to Ai, and Display* events are only printed to the console while Verbose is set.
    /// Both game and Ai must be assigned before any call that uses them.
    /// </summary>
    public class AIMessageManager : IBVBMessageManager
    {
        /// <summary>
        /// Defaults to true, so every request, prompt and event is printed unless this is turned
        /// off.
        /// </summary>
        public bool Verbose = true;
        /// <summary>
        /// Set only while ContinueGame runs. It blocks nested ContinueGame calls started by the
        /// engine's callbacks.
        /// </summary>
        public bool RunningCommand;

        #region Implementation of IMessageManagerBase

        /// <summary>
        /// Every request, prompt and follow-up action works on this one game. No method here checks
        /// it for null, so it has to be assigned before the first call that reads it.
        /// </summary>
        public Game game { get; set; }

        #endregion

        #region Implementation of IBVBMessageManager

        /// <summary>
        /// Receives every Interaction* prompt. Each prompt also passes this manager, so any replies
        /// the AI sends through it reach the controller by way of this object's Request* methods.
        /// </summary>
        public IBVBAI Ai { get; set; }

        #region Implementation of IBVBAIInteraction

        /// <summary>
        /// Guards against re-entry. DoFollowupAction receives this manager, so the engine can call
        /// back into it while the action runs. A nested ContinueGame during that time returns at
        /// once and does nothing. The flag is cleared only after the follow-up returns.
        /// </summary>
        public void ContinueGame()
        {
            // A call that arrives while a follow-up is already running is dropped, not queued. The
            // caller gets no sign that nothing happened.
            if (RunningCommand)
                return;
            // The flag is raised before the queue is touched. Any callback that reaches
            // ContinueGame during the follow-up therefore already sees it set.
            RunningCommand = true;
            // If the queue is empty, a ContinueAction is enqueued first, so the follow-up always
            // finds at least one queued action. If actions are already queued, nothing is added
            // and the queue is processed as it is.
            if (game.RoundDescription.EnqueuedActions.Count == 0)
            {
                // The ContinueAction added to the queue here and the one handed to
                // DoFollowupAction on the next call are two separate objects. For example, with
                // zero queued actions, the queue holds one ContinueAction after this line, and
                // then the follow-up runs.
                game.RoundDescription.EnqueuedActions.Add(new ContinueAction());
                // CurrentPlayer is looked up in Players, so it must be the id of a player. The
                // game property must be set before this call.
                ActionController.DoFollowupAction(new ContinueAction(), game, game.Players[game.CurrentPlayer], this);
            }
            else
            {
                // Makes the same call as the empty-queue branch. The only difference between the
                // two branches is whether a ContinueAction was enqueued first.
                ActionController.DoFollowupAction(new ContinueAction(), game, game.Players[game.CurrentPlayer], this);
            }
            // Reached only when DoFollowupAction returns normally. From here on, a new
            // ContinueGame call is accepted again.
            RunningCommand = false;
        }

        /// <summary>
        /// Unlike the Request* methods below, this passes only the game and not this manager. It
        /// writes no trace, even while Verbose is set.
        /// </summary>
        public void RequestAIStopContinuing()
        {
            GameLogicController.RequestStopAIContinuing(game);
        }

        public void RequestAIResumeContinuing()
        {
            GameLogicController.RequestResumeAIContinuing(game);
        }

        public void DisplayAIThinking(string message)
        {
            // Writes whatever Verbose holds. It uses ConsoleWriter with black and white colours
            // instead of Console.WriteLine, so the AI's own messages stand apart from the plain
            // trace lines.
            ConsoleWriter.WriteLine(message, BaseLogic.Tools.ConsoleColor.Black, BaseLogic.Tools.ConsoleColor.White);
        }

        #endregion

        #region Implementation of IBVBMessageManagerRequests

        /// <summary>
        /// This manager is passed along, so the controller's display and interaction callbacks come
        /// back to this same object. Every Request* method follows this pattern.
        /// </summary>
        public void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex)
        {
            // The trace shows playerId, tileId and both storage indexes but not tileSlotIndex.
            // That value is still forwarded to the controller on the next line.
            if (Verbose)
                Console.WriteLine("RequestBuyTile. playerId: {0} tileId: {1} playerTileStorageIndex: {2} tileStorageIndex: {3} ", playerId, tileId, playerTileStorageIndex, tileStorageIndex);
            // The controller gets its own argument order: game first, then playerId, then this
            // manager, then the move details unchanged.
            GameLogicController.RequestBuyTile(game, playerId, this, tileId, playerTileStorageIndex, tileStorageIndex, tileSlotIndex);
        }

        public void RequestCompleteInteger(Guid playerId, int integer)
        {
            if (Verbose)
                Console.WriteLine("RequestCompleteInteger. playerId: {0} integer: {1} ", playerId, integer);
            // The chosen integer reaches the controller as it is. Nothing here checks its range.
            GameLogicController.RequestCompleteInteger(game, playerId, this, integer);
        }

        public void RequestCompleteIntegerList(Guid playerId, List<int> list)
        {
            // string.Join separates the elements with a comma and a space, so a list holding 2 and
            // 5 prints as "2, 5", and an empty list prints nothing after "list:". While Verbose is
            // set, a null list makes string.Join throw before the request is sent.
            if (Verbose)
                Console.WriteLine("RequestCompleteIntegerList. playerId: {0} list: {1} ", playerId, string.Join(", ", list));
            GameLogicController.RequestCompleteIntegerList(game, playerId, this, list);
        }

        public void RequestEndTurn(Guid playerId)
        {
            if (Verbose)
                Console.WriteLine("RequestEndTurn. playerId: {0} ", playerId);
            // Sends the end of the turn to the controller only. RunningCommand and the queued
            // actions are not touched here.
            GameLogicController.RequestEndTurn(game, playerId, this);
        }

        public void RequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId)
        {
            if (Verbose)
                Console.WriteLine("RequestMapChoiceAndPlaceCastle. playerId: {0} optionalMap: {1} castlefieldId: {2} ", playerId, optionalMap, castlefieldId);
            // optionalMap and castlefieldId pass through unchanged. Whether the choice is valid is
            // left to the controller.
            GameLogicController.RequestMapChoiceAndPlaceCastle(game, playerId, this, optionalMap, castlefieldId);
        }

        public void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
        {
            if (Verbose)
                Console.WriteLine("RequestPlaceTile. playerId: {0} dieIndex: {1} playerTileStorageIndex: {2} targetFieldId: {3} ", playerId, dieIndex, playerTileStorageIndex, targetFieldId);
            GameLogicController.RequestPlaceTile(game, playerId, this, dieIndex, playerTileStorageIndex, targetFieldId);
        }

        public void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex)
        {
            if (Verbose)
                Console.WriteLine("RequestSellGoods. playerId: {0} dieIndex: {1} goodsStorageIndex: {2} ", playerId, dieIndex, goodsStorageIndex);
            GameLogicController.RequestSellGoods(game, playerId, this, dieIndex, goodsStorageIndex);
        }

        public void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
        {
            // The trace leaves out tileSlotIndex, the last argument. The controller on the next
            // line still receives all of the values.
            if (Verbose)
                Console.WriteLine("RequestTakeTile. playerId: {0} dieIndex: {1} tileDepotIndex: {2} tileId: {3} playerTileStorageIndex: {4} ", playerId, dieIndex, tileDepotIndex, tileId, playerTileStorageIndex);
            GameLogicController.RequestTakeTile(game, playerId, this, dieIndex, tileDepotIndex, tileId, playerTileStorageIndex, tileSlotIndex);
        }

        public void RequestTakeWorker(Guid playerId, int dieIndex)
        {
            if (Verbose)
                Console.WriteLine("RequestTakeWorker. playerId: {0} dieIndex: {1} ", playerId, dieIndex);
            // A single die index is the only detail of this move that is sent.
            GameLogicController.RequestTakeWorker(game, playerId, this, dieIndex);
        }

        #endregion

        #region Implementation of IBVBMessageManagerInteractions

        public void InteractionCastleBonusAction(Guid playerId)
        {
            if (Verbose)
                Console.WriteLine("InteractionCastleBonusAction. playerId: {0} ", playerId);
            // This manager is handed to the AI. Any Request* call the AI makes through it while
            // handling the prompt therefore runs while this method is still on the stack.
            Ai.DoCastleBonusAction(game, this, playerId);
        }

        public void InteractionChooseMapPlaceCastle(Guid playerId, int optionalboardid)
        {
            if (Verbose)
                Console.WriteLine("InteractionChooseMapPlaceCastle. playerId: {0} optionalboardid: {1} ", playerId, optionalboardid);
            // optionalboardid reaches the AI exactly as received from the engine.
            Ai.DoChooseMapPlaceCastle(game, this, playerId, optionalboardid);
        }

        /// <summary>
        /// Overload with a buildingTile. The tile number is only traced. The AI gets the same call
        /// as the overload without it.
        /// </summary>
        public void InteractionSellGoodsFreely(Guid playerId, int buildingTile)
        {
            if (Verbose)
                Console.WriteLine("InteractionSellGoodsFreely. playerId: {0} buildingTile: {1} ", playerId, buildingTile);
            Ai.DoSellGoodsFreely(game, this, playerId);
        }

        public void InteractionEndTurn(Guid playerId)
        {
            if (Verbose)
                Console.WriteLine("InteractionEndTurn. playerId: {0} ", playerId);
            // Like every Interaction* method, this returns only after the AI's handler returns.
            Ai.DoEndTurn(game, this, playerId);
        }

        public void InteractionPlaceTileFreely(Guid playerId)
        {
            if (Verbose)
                Console.WriteLine("InteractionPlaceTileFreely. playerId: {0} ", playerId);
            Ai.DoPlaceTileFreely(game, this, playerId);
        }

        public void InteractionPlayerTurn(Guid playerId)
        {
            if (Verbose)
                Console.WriteLine("InteractionPlayerTurn. playerId: {0} ", playerId);
            Ai.DoPlayerTurn(game, this, playerId);
        }

        /// <summary>
        /// Overload with a buildingTile. Unlike the other overload, it prints nothing and does not
        /// pass the tile on to the AI.
        /// </summary>
        public void InteractionCastleBonusAction(Guid playerId, int buildingTile)
        {
            Ai.DoCastleBonusAction(game, this, playerId);
        }

        public void InteractionSelectGoodsToIgnore(Guid playerId, int depotIndex, int amountToIgnore)
        {
            if (Verbose)
                Console.WriteLine("InteractionSelectGoodsToIgnore. playerId: {0} depotIndex: {1} amountToIgnore: {2} ", playerId, depotIndex, amountToIgnore);
            // depotIndex and amountToIgnore both reach the AI unchanged. Nothing here checks that
            // the amount is positive or fits the depot.
            Ai.DoSelectGoodsToIgnore(game, this, playerId, depotIndex, amountToIgnore);
        }

        public void InteractionSellGoodsFreely(Guid playerId)
        {
            if (Verbose)
                Console.WriteLine("InteractionSellGoodsFreely. playerId: {0} ", playerId);
            Ai.DoSellGoodsFreely(game, this, playerId);
        }

        public void InteractionTakeGoods(Guid playerId, bool limited, int previousdepot)
        {
            if (Verbose)
                Console.WriteLine("InteractionTakeGoods. playerId: {0} limited: {1} previousdepot: {2} ", playerId, limited, previousdepot);
            // limited and previousdepot are forwarded as they are. This layer does not apply the
            // limit itself.
            Ai.DoTakeGoods(game, this, playerId, limited, previousdepot);
        }

        public void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors)
        {
            // string.Join writes the enum names, so two colours print as two names separated by a
            // comma and a space. A null list throws here only while Verbose is set; otherwise it
            // reaches the AI as null.
            if (Verbose)
                Console.WriteLine("InteractionTakeTileFreely. playerId: {0} allowedColors: {1} ", playerId, string.Join(", ", allowedColors));
            Ai.DoTakeTileFreely(game, this, playerId, allowedColors);
        }

        public void InteractionThrowDice(Guid playerId, int dieamount)
        {
            if (Verbose)
                Console.WriteLine("InteractionThrowDice. playerId: {0} dieamount: {1} ", playerId, dieamount);
            // dieamount goes to the AI without any check on its value.
            Ai.DoThrowDice(game, this, playerId, dieamount);
        }

        #endregion

        #region Implementation of IBVBMessageManagerDisplays

        /// <summary>
        /// From here on, each Display* method is a notification with no effect on the game state or
        /// on the AI. With Verbose cleared, each one does nothing at all.
        /// </summary>
        public void DisplayAddGoodToDepot(int roundindex, int depotindex, int goodtype)
        {
            if (Verbose)
                Console.WriteLine("DisplayAddGoodToDepot. roundindex: {0} depotindex: {1} goodtype: {2} ", roundindex, depotindex, goodtype);
        }

        public void DisplayAdvanceOnShipTrack(Guid playerId, int newLevel)
        {
            if (Verbose)
                Console.WriteLine("DisplayAdvanceOnShipTrack. playerId: {0} newLevel: {1} ", playerId, newLevel);
        }

        public void DisplayAITakeover(Guid surrenderid)
        {
            if (Verbose)
                Console.WriteLine("DisplayAITakeover. surrenderid: {0} ", surrenderid);
        }

        public void DisplayChangePhase(GamePhase gamePhase)
        {
            if (Verbose)
                Console.WriteLine("DisplayChangePhase. gamePhase: {0} ", gamePhase);
        }

        public void DisplayClearDepots()
        {
            if (Verbose)
                Console.WriteLine("DisplayClearDepots. ");
        }

        public void DisplayCompletionBonusEarned(Guid playerId, FieldColor regionColor, int rank)
        {
            if (Verbose)
                Console.WriteLine("DisplayCompletionBonusEarned. playerId: {0} regionColor: {1} rank: {2} ", playerId, regionColor, rank);
        }

        public void DisplayDieChanged(Guid playerId, int dieIndex, int requiredWorkers, int targetNumber)
        {
            if (Verbose)
                Console.WriteLine("DisplayDieChanged. playerId: {0} dieIndex: {1} requiredWorkers: {2} targetNumber: {3} ", playerId, dieIndex, requiredWorkers, targetNumber);
        }

        public void DisplayDieResults(Guid playerId, List<int> ints)
        {
            // Uses the same list format as the request traces, so die values 3 and 6 print as "3,
            // 6".
            if (Verbose)
                Console.WriteLine("DisplayDieResults. playerId: {0} ints: {1} ", playerId, string.Join(", ", ints));
        }

        public void DisplayEarnScore(Guid playerId, int score)
        {
            if (Verbose)
                Console.WriteLine("DisplayEarnScore. playerId: {0} score: {1} ", playerId, score);
        }

        /// <summary>
        /// This five-argument overload adds dieIndex. The four-argument overload further down
        /// prints the same label without it.
        /// </summary>
        public void DisplayTilePlaced(Guid playerId, int tileId, int tilestorageindex, int targetpos, int dieIndex)
        {
            if (Verbose)
                Console.WriteLine("DisplayTilePlaced. playerId: {0} tileId: {1} tilestorageindex: {2} targetpos: {3} dieIndex: {4}", playerId, tileId, tilestorageindex, targetpos, dieIndex);
        }

        public void DisplayMapAndCastleChoice(Guid playerId, int mapId, int firstCastlePos)
        {
            if (Verbose)
                Console.WriteLine("DisplayMapAndCastleChoice. playerId: {0} mapId: {1} firstCastlePos: {2} ", playerId, mapId, firstCastlePos);
        }

        public void DisplayNewPhase(int phaseindex)
        {
            if (Verbose)
                Console.WriteLine("DisplayNewPhase. phaseindex: {0} ", phaseindex);
        }

        public void DisplayNewRound(int roundindex)
        {
            if (Verbose)
                Console.WriteLine("DisplayNewRound. roundindex: {0} ", roundindex);
        }

        public void DisplayPhaseSetup()
        {
            if (Verbose)
                Console.WriteLine("DisplayPhaseSetup. ");
        }

        public void DisplayPlayerDiscardTile(Guid playerId, int targetslot, int tileId)
        {
            if (Verbose)
                Console.WriteLine("DisplayPlayerDiscardTile. playerId: {0} targetslot: {1} tileId: {2} ", playerId, targetslot, tileId);
        }

        public void DisplayPlayerEarnedSilverlings(Guid playerId, int amount)
        {
            if (Verbose)
                Console.WriteLine("DisplayPlayerEarnedSilverlings. playerId: {0} amount: {1} ", playerId, amount);
        }


        public void DisplayPlayerEarnedWorkers(Guid playerId, int amount)
        {
            if (Verbose)
                Console.WriteLine("DisplayPlayerEarnedWorkers. playerId: {0} amount: {1} ", playerId, amount);
        }

        public void DisplayPlayerOrderChanged(List<Guid> playerorder)
        {
            // Each Guid prints in its default hyphenated form, in list order, so the line shows
            // the order exactly as received.
            if (Verbose)
                Console.WriteLine("DisplayPlayerOrderChanged. playerorder: {0} ", string.Join(", ", playerorder));
        }

        public void DisplayPlayerPayedSilverlings(Guid playerId, int amount)
        {
            if (Verbose)
                Console.WriteLine("DisplayPlayerPayedSilverlings. playerId: {0} amount: {1} ", playerId, amount);
        }


        public void DisplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot)
        {
            if (Verbose)
                Console.WriteLine("DisplayPlayerTookTile. playerId: {0} depotIndex: {1} tileId: {2} targetslot: {3} ", playerId, depotIndex, tileId, targetslot);
        }

        public void DisplayPlayerTurnEnded(Guid playerId)
        {
            if (Verbose)
                Console.WriteLine("DisplayPlayerTurnEnded. playerId: {0} ", playerId);
        }

        public void DisplayRegionCompleted(Guid playerId, List<int> tileIds, int regionId)
        {
            // The tile ids are joined with ", " before the region id. A null tileIds throws only
            // while Verbose is set.
            if (Verbose)
                Console.WriteLine("DisplayRegionCompleted. playerId: {0} tileIds: {1} regionId: {2} ", playerId, string.Join(", ", tileIds), regionId);
        }

        public void DisplayScoreAnimals(Guid playerId, AnimalType animalType, int regionId)
        {
            if (Verbose)
                Console.WriteLine("DisplayScoreAnimals. playerId: {0} animalType: {1} regionId: {2} ", playerId, animalType, regionId);
        }

        public void DisplaySellGoods(Guid playerId, int goodsStorageIndex, int dieIndex)
        {
            if (Verbose)
                Console.WriteLine("DisplaySellGoods. playerId: {0} goodsStorageIndex: {1} dieIndex: {2} ", playerId, goodsStorageIndex, dieIndex);
        }


        public void DisplayStartTutorial(int tutorialIndex)
        {
            if (Verbose)
                Console.WriteLine("DisplayStartTutorial. tutorialIndex: {0} ", tutorialIndex);
        }

        public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId)
        {
            if (Verbose)
                Console.WriteLine("DisplayTakeTile. playerId: {0} dieIndex: {1} playerTileStorageIndex: {2} tileDepotIndex: {3} tileId: {4} ", playerId, dieIndex, playerTileStorageIndex, tileDepotIndex, tileId);
        }

        public void DisplayTakeWorker(Guid playerId, int dieIndex)
        {
            if (Verbose)
                Console.WriteLine("DisplayTakeWorker. playerId: {0} dieIndex: {1} ", playerId, dieIndex);
        }

        /// <summary>
        /// Prints the same label as the five-argument DisplayTakeTile. Only the extra tileSlotIndex
        /// at the end tells the two apart in the log.
        /// </summary>
        public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId, int tileSlotIndex)
        {
            if (Verbose)
                Console.WriteLine("DisplayTakeTile. playerId: {0} dieIndex: {1} playerTileStorageIndex: {2} tileDepotIndex: {3} tileId: {4} tileSlotIndex: {5}", playerId, dieIndex, playerTileStorageIndex, tileDepotIndex, tileId, tileSlotIndex);
        }

        public void DisplayTilePlaced(Guid playerId, int tileId, int tilestorageindex, int targetpos)
        {
            if (Verbose)
                Console.WriteLine("DisplayTilePlaced. playerId: {0} tileId: {1} tilestorageindex: {2} targetpos: {3} ", playerId, tileId, tilestorageindex, targetpos);
        }


        public void DisplayTransferGoodsFromDepotToPlayer(Guid playerId, int depotIndex, List<int> addedGoods)
        {
            // addedGoods print as raw integers, not as named goods.
            if (Verbose)
                Console.WriteLine("DisplayTransferGoodsFromDepotToPlayer. playerId: {0} depotIndex: {1} addedGoods: {2} ", playerId, depotIndex, string.Join(", ", addedGoods));
        }

        /// <summary>
        /// Only the number of mine ids is printed. When Verbose is set, mineIds must not be null,
        /// because Count is read from it.
        /// </summary>
        public void DisplayPlayerEarnedMineSilverlings(Guid playerId, List<int> mineIds)
        {
            if (Verbose)
                Console.WriteLine("DisplayPlayerEarnedMineSilverlings. playerId: {0} silverlings: {1} ", playerId, mineIds.Count);
        }

        /// <summary>
        /// Prints nothing, even while Verbose is set.
        /// </summary>
        public void DisplayGameEndScoring(Guid playerId, int tradegoodscore, int silverlingscore, int workerscore)
        {
        }

        /// <summary>
        /// The buildingTile is not passed on, and nothing is printed. The AI sees the same request
        /// as the two-argument overload.
        /// </summary>
        public void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors, int buildingTile)
        {
            Ai.DoTakeTileFreely(game, this, playerId, allowedColors);
        }

        /// <summary>
        /// The buildingTile is not passed on, and nothing is printed. The AI sees the same request
        /// as the single-argument overload.
        /// </summary>
        public void InteractionPlaceTileFreely(Guid playerId, int buildingTile)
        {
            Ai.DoPlaceTileFreely(game, this, playerId);
        }

        public void DisplayUseKnowledge(Guid playerId, int knowledgeId)
        {
            // knowledgeId prints as a raw number, and no lookup of the knowledge happens here.
            if (Verbose)
                Console.WriteLine("DisplayUseKnowledge. playerId: {0} knowledgeId: {1} ", playerId, knowledgeId);
        }

        public void DisplayVictory(List<Guid> scoreorder)
        {
            // scoreorder prints as received. No sorting or scoring is done here.
            if (Verbose)
                Console.WriteLine("DisplayVictory. scoreorder: {0} ", string.Join(", ", scoreorder));
        }

        /// <summary>
        /// The trace line uses the label DisplayTilePlaced, so in the log this event looks the same
        /// as a tile placement.
        /// </summary>
        public void DisplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot, int tileSlotId)
        {
            if (Verbose)
                Console.WriteLine("DisplayTilePlaced. playerId: {0} depotIndex: {1} tileId: {2} targetSlot: {3} tileSlotId: {4}", playerId, depotIndex, tileId, targetslot, tileSlotId);
        }

        #endregion

        #endregion
        /// <summary>
        /// Takes its own game parameter, which hides the game property inside this method. The
        /// method prints nothing.
        /// </summary>
        public void PrintPlayerBoardAndStats(Game game, Player player)
        {
        }
    }
}
