/*
 * Extends IMessageManagerBase with the game-specific messages about players, dice, tiles, goods
 * and scoring. The members fall into three groups by prefix: Display, Interaction and Request.
 * Each group takes only plain values. Players are always identified by Guid. Dice, depots,
 * storages, fields and tiles are identified by int indices or ids, so every implementer and caller
 * must use the same numbering.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.Logic.BVB.Model.Actions;

namespace garvoVo.Logic.BVB.Model
{
    public interface IBVBMessageManager : IMessageManagerBase
    {

        void DisplayAITakeover(Guid surrenderid);
        void DisplayPlayerTurnEnded(Guid playerId);

        /// <summary>
        /// The list carries player Guids in score order rather than scores, so any scores have to
        /// come from other messages such as DisplayEarnScore or DisplayGameEndScoring.
        /// </summary>
        void DisplayVictory(List<Guid> scoreorder);

        void DisplayStartTutorial(int tutorialIndex);
        void DisplayChangePhase(GamePhase gamePhase);

        void DisplayMapAndCastleChoice(Guid playerId, int mapId, int firstCastlePos);
        void DisplayClearDepots();
        void DisplayPhaseSetup();
        void DisplayPlayerOrderChanged(List<Guid> playerorder);
        void DisplayDieResults(Guid playerId, List<int> ints);
        void DisplayNewPhase(int phaseindex);
        void DisplayNewRound(int roundindex);
        void DisplayAddGoodToDepot(int roundindex, int depotindex, int goodtype);
        void DisplayPlayerEarnedWorkers(Guid playerId, int amount);
        void DisplayUseKnowledge(Guid playerId, int knowledgeId);
        void DisplayPlayerEarnedSilverlings(Guid playerId, int amount);
        void DisplayPlayerPayedSilverlings(Guid playerId, int amount);
        void DisplayPlayerDiscardTile(Guid playerId, int targetslot, int tileId);
        void DisplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot, int tileSlotId);
        void DisplayDieChanged(Guid playerId, int dieIndex, int requiredWorkers, int targetNumber);
        /// <summary>
        /// Takes goodsStorageIndex before dieIndex, which is the reverse of RequestSellGoods, so
        /// arguments must not be passed on by position.
        /// </summary>
        void DisplaySellGoods(Guid playerId, int goodsStorageIndex, int dieIndex);

        void DisplayEarnScore(Guid playerId, int score);
        /// <summary>
        /// The die index comes last here but first in RequestPlaceTile, and this call also carries
        /// the tile id, which the request does not.
        /// </summary>
        void DisplayTilePlaced(Guid playerId, int tileId, int tilestorageindex, int targetpos,int dieIndex);
        void DisplayRegionCompleted(Guid playerId, List<int> tileIds, int regionId);
        void DisplayCompletionBonusEarned(Guid playerId, FieldColor regionColor, int rank);
        void DisplayAdvanceOnShipTrack(Guid playerId, int newLevel);
        void DisplayScoreAnimals(Guid playerId, AnimalType animalType, int regionId);
        void DisplayTakeWorker(Guid playerId, int dieIndex);
        /// <summary>
        /// Takes playerTileStorageIndex before tileDepotIndex and tileId. RequestTakeTile passes
        /// the same three values in a different order.
        /// </summary>
        void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId, int tileSlotIndex);
        void DisplayTransferGoodsFromDepotToPlayer(Guid playerId, int depotIndex, List<int> addedGoods);
        void DisplayPlayerEarnedMineSilverlings(Guid playerId, List<int> mineIds);
        void DisplayGameEndScoring(Guid playerId, int tradegoodscore, int silverlingscore, int workerscore);
        void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors, int buildingTile);
        void InteractionPlaceTileFreely(Guid playerId, int buildingTile);
        void InteractionSellGoodsFreely(Guid playerId, int buildingTile);
        void InteractionEndTurn(Guid playerId);
        void InteractionChooseMapPlaceCastle(Guid playerId, int optionalboardid);
        void InteractionThrowDice(Guid playerId, int dieamount);
        void InteractionPlayerTurn(Guid playerId);
        void InteractionCastleBonusAction(Guid playerId, int buildingTile);
        /// <summary>
        /// Carries a limited flag and the previous depot index in addition to the player.
        /// </summary>
        void InteractionTakeGoods(Guid playerId, bool limited, int previousdepot);
        void InteractionSelectGoodsToIgnore(Guid playerId, int depotIndex, int amountToIgnore);

		void RequestEndTurn (Guid playerId);
		/// <summary>
		/// RequestCompleteIntegerList and RequestCompleteInteger carry only a player and a bare
		/// value, so the receiver must already know which pending question the value answers.
		/// </summary>
		void RequestCompleteIntegerList(Guid playerId, List<int> list);
		/// <summary>
		/// Takes the map choice as a bool and the castle position as a field id.
		/// DisplayMapAndCastleChoice takes an int map id and firstCastlePos instead.
		/// </summary>
		void RequestMapChoiceAndPlaceCastle (Guid playerId, bool optionalMap, int castlefieldId);
        void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex);
        void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId);
        void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex);
        void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex);
        void RequestTakeWorker(Guid playerId, int dieIndex);
        void RequestCompleteInteger(Guid playerId, int integer);
    }
}
