/*
 * Connects this game's server to its players and AI: Display callbacks do nothing except announce
 * an AI takeover, Interaction callbacks reach the AI only for AI seats, and each Request call
 * becomes a stream message through Forward. Ask, Decide and Forward share the deciding counter and
 * the two generators. A Request made from inside an AI decision is applied with the match
 * generator and then hands the AI generator back. Only Decide assigns matchRandom, and Forward
 * depends on that assignment whenever deciding is above zero.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Messages;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.BVB.AI;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Messages.Messages;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Logic.BVB.Controller
{
    /// <summary>
    /// Server-side message manager for this game, built on ServerMessageManagerBase. Each move
    /// goes into the stream as the message that a reload replays; the Display calls show nothing
    /// on a server. A seat under AI control is asked its decisions by the Interaction calls, and
    /// the requests made while an AI decides are applied to the game before they are sent.
    /// </summary>
    public class ServerMessageManager : ServerMessageManagerBase, IBVBMessageManager
    {
        /// <summary>
        /// Created on first use by Ask through InitializeAI, then reused for every AI seat; the
        /// cast throws InvalidCastException if the created AI is not an IBVBAI.
        /// </summary>
        private IBVBAI ai;
        /// <summary>
        /// Nesting depth of Decide calls; zero means no AI decision is running, which is how
        /// Forward tells a human's request from one made by the AI.
        /// </summary>
        private int deciding;
        /// <summary>
        /// The match's generator, saved by the outermost Decide and lent back by Forward while a
        /// move is applied.
        /// </summary>
        private CoreClrRandom matchRandom;
        /// <summary>
        /// Built once from the game's seed on the first Decide and kept, so each later decision
        /// continues its sequence instead of restarting it.
        /// </summary>
        private CoreClrRandom aiRandom;

        /// <summary>
        /// Casts the base Game on every access; a game of another type throws InvalidCastException.
        /// </summary>
        private Game game
        {
            get { return (Game) Game; }
        }

        protected override void InitializeAI()
        {
            ai = (IBVBAI) new BackendGameLogicController().CreateServerAI(game);
        }

        /// <summary>
        /// Returns without asking for a human seat; for an AI seat it creates the AI if needed and
        /// hands Prompt a callback that runs the decision wrapped in Decide.
        /// </summary>
        private void Ask(Guid playerId, Action<IBVBAI> decide)
        {
            if (!game.Players[playerId].IsAI)
                return;
            if (ai == null)
                InitializeAI();
            // Wrapping in Decide keeps deciding above zero while the AI works, so every Request it
            // makes through this manager goes through ApplyAndSend rather than being only sent.
            Prompt(() => Decide(() => decide(ai)));
        }

        /// <summary>
        /// An AI decides with a generator of its own: what it draws, and what its searches on
        /// copies of the game draw, leave the match's generator as a replay finds it. Its moves
        /// are applied with the match's generator.
        /// </summary>
        public void Decide(Action decide)
        {
            // Only the outermost call swaps generators. Example: a nested Decide moves the counter
            // 0 to 1 (swap), 1 to 2 (no swap), back 2 to 1 (no restore) and 1 to 0 (restore).
            if (deciding++ == 0)
            {
                matchRandom = game.RandGenerator;
                // Seeded with the same RandomSeed as the game but built as a separate object, so
                // AI draws do not advance the match generator.
                game.RandGenerator = aiRandom ?? (aiRandom = new CoreClrRandom(game.RandomSeed));
            }
            try
            {
                decide();
            }
            finally
            {
                // Running in finally means an exception from the AI still lowers the counter and
                // restores the match generator; otherwise later human requests would be treated as
                // AI moves.
                if (--deciding == 0)
                    game.RandGenerator = matchRandom;
            }
        }

        /// <summary>
        /// A player's signal is applied by the type switch before it is forwarded; a move the AI
        /// makes while it decides is applied here.
        /// </summary>
        private void Forward(Action apply, garvoVoMessageBase message)
        {
            // Outside a decision the apply action is ignored and the message alone is sent.
            if (deciding == 0)
            {
                SendMessage(message);
                return;
            }
            ApplyAndSend(() =>
            {
                // matchRandom has been assigned here, because deciding is above zero only after
                // the outermost Decide saved it; any random draw the move makes thus comes from
                // the match's sequence.
                game.RandGenerator = matchRandom;
                try
                {
                    apply();
                }
                finally
                {
                    // Puts the AI generator back, not whatever was installed before, since the AI
                    // continues deciding after its move; finally keeps this true if the move
                    // throws.
                    game.RandGenerator = aiRandom;
                }
            }, message);
        }

        /// <summary>
        /// The one Display method with a body: it sends clients a notice naming surrenderid.
        /// </summary>
        public void DisplayAITakeover(Guid surrenderid)
        {
            SendMessage(new NotifyAiTakeOverMessage(surrenderid));
        }

        /// <summary>
        /// This and every Display method below have empty bodies, so game logic can report events
        /// on the server without any effect.
        /// </summary>
        public void DisplayPlayerTurnEnded(Guid playerId)
        {
        }

        public void DisplayVictory(List<Guid> scoreorder)
        {
        }

        public void DisplayStartTutorial(int tutorialIndex)
        {
        }

        public void DisplayChangePhase(GamePhase gamePhase)
        {
        }

        public void DisplayMapAndCastleChoice(Guid playerId, int mapId, int firstCastlePos)
        {
        }

        public void DisplayClearDepots()
        {
        }

        public void DisplayPhaseSetup()
        {
        }

        public void DisplayPlayerOrderChanged(List<Guid> playerorder)
        {
        }

        public void DisplayDieResults(Guid playerId, List<int> ints)
        {
        }

        public void DisplayNewPhase(int phaseindex)
        {
        }

        public void DisplayNewRound(int roundindex)
        {
        }

        public void DisplayAddGoodToDepot(int roundindex, int depotindex, int goodtype)
        {
        }

        public void DisplayPlayerEarnedWorkers(Guid playerId, int amount)
        {
        }

        public void DisplayUseKnowledge(Guid playerId, int knowledgeId)
        {
        }

        public void DisplayPlayerEarnedSilverlings(Guid playerId, int amount)
        {
        }

        public void DisplayPlayerPayedSilverlings(Guid playerId, int amount)
        {
        }

        public void DisplayPlayerDiscardTile(Guid playerId, int targetslot, int tileId)
        {
        }

        public void DisplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot, int tileSlotId)
        {
        }

        public void DisplayDieChanged(Guid playerId, int dieIndex, int requiredWorkers, int targetNumber)
        {
        }

        public void DisplaySellGoods(Guid playerId, int goodsStorageIndex, int dieIndex)
        {
        }

        public void DisplayEarnScore(Guid playerId, int score)
        {
        }

        public void DisplayTilePlaced(Guid playerId, int tileId, int tilestorageindex, int targetpos, int dieIndex)
        {
        }

        public void DisplayRegionCompleted(Guid playerId, List<int> tileIds, int regionId)
        {
        }

        public void DisplayCompletionBonusEarned(Guid playerId, FieldColor regionColor, int rank)
        {
        }

        public void DisplayAdvanceOnShipTrack(Guid playerId, int newLevel)
        {
        }

        public void DisplayScoreAnimals(Guid playerId, AnimalType animalType, int regionId)
        {
        }

        public void DisplayTakeWorker(Guid playerId, int dieIndex)
        {
        }

        /// <summary>
        /// Two DisplayTakeTile overloads exist, differing by tileSlotIndex; both are empty.
        /// </summary>
        public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId,
            int tileSlotIndex)
        {
        }

        public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId)
        {
        }

        public void DisplayTransferGoodsFromDepotToPlayer(Guid playerId, int depotIndex, List<int> addedGoods)
        {
        }

        public void DisplayPlayerEarnedMineSilverlings(Guid playerId, List<int> mineIds)
        {
        }

        public void DisplayGameEndScoring(Guid playerId, int tradegoodscore, int silverlingscore, int workerscore)
        {
        }

        /// <summary>
        /// Each Interaction method passes the game, this manager and the seat to the AI, so the AI
        /// answers by calling the Request methods below; buildingTile is not passed on.
        /// </summary>
        public void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors, int buildingTile)
        {
            Ask(playerId, ai => ai.DoTakeTileFreely(game, this, playerId, allowedColors));
        }

        public void InteractionPlaceTileFreely(Guid playerId, int buildingTile)
        {
            Ask(playerId, ai => ai.DoPlaceTileFreely(game, this, playerId));
        }

        public void InteractionSellGoodsFreely(Guid playerId, int buildingTile)
        {
            Ask(playerId, ai => ai.DoSellGoodsFreely(game, this, playerId));
        }

        public void InteractionEndTurn(Guid playerId)
        {
            Ask(playerId, ai => ai.DoEndTurn(game, this, playerId));
        }

        public void InteractionChooseMapPlaceCastle(Guid playerId, int optionalboardid)
        {
            // optionalboardid is passed through unchanged for the AI's map and castle choice.
            Ask(playerId, ai => ai.DoChooseMapPlaceCastle(game, this, playerId, optionalboardid));
        }

        public void InteractionThrowDice(Guid playerId, int dieamount)
        {
            Ask(playerId, ai => ai.DoThrowDice(game, this, playerId, dieamount));
        }

        public void InteractionPlayerTurn(Guid playerId)
        {
            Ask(playerId, ai => ai.DoPlayerTurn(game, this, playerId));
        }

        public void InteractionCastleBonusAction(Guid playerId, int buildingTile)
        {
            Ask(playerId, ai => ai.DoCastleBonusAction(game, this, playerId));
        }

        public void InteractionTakeGoods(Guid playerId, bool limited, int previousdepot)
        {
            Ask(playerId, ai => ai.DoTakeGoods(game, this, playerId, limited, previousdepot));
        }

        public void InteractionSelectGoodsToIgnore(Guid playerId, int depotIndex, int amountToIgnore)
        {
            Ask(playerId, ai => ai.DoSelectGoodsToIgnore(game, this, playerId, depotIndex, amountToIgnore));
        }

        /// <summary>
        /// Each Request builds its message at once and wraps the matching GameLogicController call
        /// in a lambda that runs only when Forward is reached during an AI decision; passing this
        /// lets the controller call back into this manager.
        /// </summary>
        public void RequestEndTurn(Guid playerId)
        {
            // End of turn is sent as NotifyEndTurnMessage, the one Request here whose message is
            // not a Request message.
            Forward(() => GameLogicController.RequestEndTurn(game, playerId, this),
                new NotifyEndTurnMessage(playerId));
        }

        public void RequestCompleteIntegerList(Guid playerId, List<int> list)
        {
            // The same list reference is handed to the logic call and to the message constructor.
            Forward(() => GameLogicController.RequestCompleteIntegerList(game, playerId, this, list),
                new RequestCompleteIntegerListMessage(playerId, list));
        }

        public void RequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId)
        {
            Forward(() => GameLogicController.RequestMapChoiceAndPlaceCastle(game, playerId, this, optionalMap, castlefieldId),
                new RequestMapChoiceAndPlaceCastleMessage(playerId, optionalMap, castlefieldId));
        }

        public void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex,
            int tileSlotIndex)
        {
            Forward(() => GameLogicController.RequestTakeTile(game, playerId, this, dieIndex, tileDepotIndex, tileId, playerTileStorageIndex, tileSlotIndex),
                new RequestTakeTileMessage(playerId, dieIndex, tileDepotIndex, tileId, playerTileStorageIndex, tileSlotIndex));
        }

        public void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
        {
            Forward(() => GameLogicController.RequestPlaceTile(game, playerId, this, dieIndex, playerTileStorageIndex, targetFieldId),
                new RequestPlaceTileMessage(playerId, dieIndex, playerTileStorageIndex, targetFieldId));
        }

        public void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex)
        {
            Forward(() => GameLogicController.RequestSellGoods(game, playerId, this, dieIndex, goodsStorageIndex),
                new RequestSellGoodsMessage(playerId, dieIndex, goodsStorageIndex));
        }

        public void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex,
            int tileSlotIndex)
        {
            Forward(() => GameLogicController.RequestBuyTile(game, playerId, this, tileId, playerTileStorageIndex, tileStorageIndex, tileSlotIndex),
                new RequestBuyTileMessage(playerId, tileId, playerTileStorageIndex, tileStorageIndex, tileSlotIndex));
        }

        public void RequestTakeWorker(Guid playerId, int dieIndex)
        {
            Forward(() => GameLogicController.RequestTakeWorker(game, playerId, this, dieIndex),
                new RequestTakeWorkerMessage(playerId, dieIndex));
        }

        public void RequestCompleteInteger(Guid playerId, int integer)
        {
            Forward(() => GameLogicController.RequestCompleteInteger(game, playerId, this, integer),
                new RequestCompleteIntegerMessage(playerId, integer));
        }
    }
}
