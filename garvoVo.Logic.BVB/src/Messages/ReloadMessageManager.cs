/*
 * Routes incoming game messages for one Game to the static GameLogicController and produces no
 * output of its own. The constructor builds a TypeSwitch with one handler per message class.
 * HandleMessage hands each message to that switch. The matching handler unpacks the message's
 * fields into the corresponding Request method, which forwards Game, the player or surrender id,
 * this manager and the remaining values to the controller. SetGame has to run before messages
 * arrive, because every Request call reads the Game field. The Display and Interaction members
 * have empty bodies, so calls made on them through this object have no effect.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Messages;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Messages.Messages;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Logic.BVB.Messages
{
    /// <summary>
    /// One instance answers three manager interfaces, and that same instance is the manager
    /// argument in every controller call below.
    /// </summary>
    public class ReloadMessageManager : IBVBMessageManager, IMessageManagerBase, IReloadMessageManager
    {
        /// <summary>
        /// Built once in the constructor and never replaced; HandleMessage depends on the
        /// registrations it holds.
        /// </summary>
        private TypeSwitch ts;

        public ReloadMessageManager()
        {
            // Each Case registers a handler for one concrete message class; no field is checked
            // here before it reaches the controller.
            ts = new TypeSwitch()
                .Case<RequestCompleteIntegerListMessage>(step => {
                    RequestCompleteIntegerList(step.PlayerId, step.List);
                })
                .Case<RequestMapChoiceAndPlaceCastleMessage>(step => {
                    RequestMapChoiceAndPlaceCastle(step.PlayerId, step.OptionalMap, step.CastlefieldId);
                })
                .Case<RequestTakeTileMessage>(step => {
                    // The message supplies DieIndex, TileDepotIndex, TileId,
                    // PlayerTileStorageIndex and TileSlotIndex in the order RequestTakeTile
                    // expects. All five are ints, so swapping two of them would still compile.
                    RequestTakeTile(step.PlayerId, step.DieIndex, step.TileDepotIndex, step.TileId, step.PlayerTileStorageIndex, step.TileSlotIndex);
                })
                .Case<RequestPlaceTileMessage>(step =>
                {
                    RequestPlaceTile(step.PlayerId, step.DieIndex, step.PlayerTileStorageIndex, step.TargetFieldId);
                })
                .Case<RequestSellGoodsMessage>(step =>
                {
                    RequestSellGoods(step.PlayerId, step.DieIndex, step.GoodsStorageIndex);
                })
                .Case<NotifyAiTakeOverMessage>(step =>
                {
                    // Notify messages are routed like requests: an AI takeover notice becomes an
                    // AITakeOver call on the controller.
                    RequestAITakeOver(step.PlayerId);
                })
                .Case<NotifyEndTurnMessage>(step =>
                {
                    RequestEndTurn(step.PlayerId);
                })
                .Case<NotifySurrenderActionStreamMessage>(step =>
                {
                    // Surrender is keyed by the message's SurrenderId, not a PlayerId, and that id
                    // is passed on unchanged.
                    RequestSurrender(step.SurrenderId);
                })
                .Case<RequestBuyTileMessage>(step =>
                {
                    // Buying takes no die index: the tile id comes before the player storage
                    // index, the tile storage index and the slot index.
                    RequestBuyTile(step.PlayerId, step.TileId, step.PlayerTileStorageIndex, step.TileStorageIndex, step.TileSlotIndex);
                })
                .Case<RequestTakeWorkerMessage>(step =>
                {
                    RequestTakeWorker(step.PlayerId, step.DieIndex);
                })
                .Case<RequestCompleteIntegerMessage>(step =>
                {
                    RequestCompleteInteger(step.PlayerId, step.Integer);
                });
        }

        private void RequestSurrender(Guid stepSurrenderId)
        {
            GameLogicController.Surrender(Game, stepSurrenderId, this);
        }

        private void RequestAITakeOver(Guid playerId)
        {
            GameLogicController.AITakeOver(Game, playerId, this);
        }

        /// <summary>
        /// Empty, as are all the Display members below, so these calls return at once without
        /// reading or changing Game.
        /// </summary>
        public void DisplayAITakeover(Guid playerId)
        {

        }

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
		/// The parameter order here (player storage index before depot index) differs from
		/// RequestTakeTile and its message, so match arguments by name when wiring calls.
		/// </summary>
		public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId, int tileSlotIndex)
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
	    /// The Interaction members are empty too, so any request for player input made through this
	    /// manager goes nowhere.
	    /// </summary>
	    public void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors, int buildingTile)
        {

        }

        public void InteractionPlaceTileFreely(Guid playerId, int buildingTile)
        {

        }

        public void InteractionSellGoodsFreely(Guid playerId, int buildingTile)
        {

        }

        public void InteractionEndTurn(Guid playerId)
        {

        }

        public void InteractionChooseMapPlaceCastle(Guid playerId, int optionalboardid)
        {

        }

        public void InteractionThrowDice(Guid playerId, int dieamount)
        {

        }

        public void InteractionPlayerTurn(Guid playerId)
        {

        }

        public void InteractionCastleBonusAction(Guid playerId, int buildingTile)
        {

        }

        public void InteractionTakeGoods(Guid playerId, bool limited, int previousdepot)
        {

        }

		public void InteractionSelectGoodsToIgnore(Guid playerId, int depotIndex, int amountToIgnore)
		{

		}

		/// <summary>
		/// Each Request method is a one-line pass-through: Game first, then the player id, then
		/// this manager, then its own arguments in the same order. Any outcome or failure comes
		/// from the controller.
		/// </summary>
		public void RequestEndTurn(Guid playerId)
        {
            GameLogicController.RequestEndTurn(Game, playerId, this);
        }

        public void RequestCompleteIntegerList(Guid playerId, List<int> list)
        {
            GameLogicController.RequestCompleteIntegerList(Game, playerId, this, list);
        }

        public void RequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId)
        {
            GameLogicController.RequestMapChoiceAndPlaceCastle(Game, playerId, this, optionalMap, castlefieldId);
        }

        public void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
        {
            GameLogicController.RequestTakeTile(Game, playerId, this, dieIndex, tileDepotIndex, tileId, playerTileStorageIndex, tileSlotIndex);
        }

        public void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
        {
            GameLogicController.RequestPlaceTile(Game, playerId, this, dieIndex, playerTileStorageIndex, targetFieldId);
        }

        public void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex)
        {
            GameLogicController.RequestSellGoods(Game, playerId, this, dieIndex, goodsStorageIndex);
        }

        public void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex)
        {
            GameLogicController.RequestBuyTile(Game, playerId, this, tileId, playerTileStorageIndex, tileStorageIndex, tileSlotIndex);
        }

        public void RequestTakeWorker(Guid playerId, int dieIndex)
        {
            GameLogicController.RequestTakeWorker(Game, playerId, this, dieIndex);
        }

        public void RequestCompleteInteger(Guid playerId, int integer)
        {
            GameLogicController.RequestCompleteInteger(Game, playerId, this, integer);
        }



        /// <summary>
        /// Every message enters here and is delivered to the handler registered for its class in
        /// the constructor.
        /// </summary>
        public void HandleMessage(object concreteStreamMessage)
        {
            ts.Switch(concreteStreamMessage);
        }

        /// <summary>
        /// Casts to the concrete Game: any other IBaseGameBase implementation throws
        /// InvalidCastException, and null is stored as null.
        /// </summary>
        public void SetGame(IBaseGameBase game)
        {
            Game = (Game)game;
        }

        /// <summary>
        /// Read by every Request method. It stays null until SetGame runs, and because it is public
        /// it can also be replaced directly.
        /// </summary>
        public Game Game;
    }
}
