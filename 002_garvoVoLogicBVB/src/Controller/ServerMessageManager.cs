using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Logic.BVB.Controller
{
    /// <summary>
    /// Server-side message manager for this game, built on ServerMessageManagerBase.
    /// </summary>
    public class ServerMessageManager : ServerMessageManagerBase, IBVBMessageManager
    {

        protected override void InitializeAI()
        {
            throw new NotImplementedException();
        }

        public void DisplayAITakeover(Guid surrenderid)
        {
            throw new NotImplementedException();
        }

        public void DisplayPlayerTurnEnded(Guid playerId)
        {
            throw new NotImplementedException();
        }

        public void DisplayVictory(List<Guid> scoreorder)
        {
            throw new NotImplementedException();
        }

        public void DisplayStartTutorial(int tutorialIndex)
        {
            throw new NotImplementedException();
        }

        public void DisplayChangePhase(GamePhase gamePhase)
        {
            throw new NotImplementedException();
        }

        public void DisplayMapAndCastleChoice(Guid playerId, int mapId, int firstCastlePos)
        {
            throw new NotImplementedException();
        }

        public void DisplayClearDepots()
        {
            throw new NotImplementedException();
        }

        public void DisplayPhaseSetup()
        {
            throw new NotImplementedException();
        }

        public void DisplayPlayerOrderChanged(List<Guid> playerorder)
        {
            throw new NotImplementedException();
        }

        public void DisplayDieResults(Guid playerId, List<int> ints)
        {
            throw new NotImplementedException();
        }

        public void DisplayNewPhase(int phaseindex)
        {
            throw new NotImplementedException();
        }

        public void DisplayNewRound(int roundindex)
        {
            throw new NotImplementedException();
        }

        public void DisplayAddGoodToDepot(int roundindex, int depotindex, int goodtype)
        {
            throw new NotImplementedException();
        }

        public void DisplayPlayerEarnedWorkers(Guid playerId, int amount)
        {
            throw new NotImplementedException();
        }

        public void DisplayUseKnowledge(Guid playerId, int knowledgeId)
        {
            throw new NotImplementedException();
        }

        public void DisplayPlayerEarnedSilverlings(Guid playerId, int amount)
        {
            throw new NotImplementedException();
        }

        public void DisplayPlayerPayedSilverlings(Guid playerId, int amount)
        {
            throw new NotImplementedException();
        }

        public void DisplayPlayerDiscardTile(Guid playerId, int targetslot, int tileId)
        {
            throw new NotImplementedException();
        }

        public void DisplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot, int tileSlotId)
        {
            throw new NotImplementedException();
        }

        public void DisplayDieChanged(Guid playerId, int dieIndex, int requiredWorkers, int targetNumber)
        {
            throw new NotImplementedException();
        }

        public void DisplaySellGoods(Guid playerId, int goodsStorageIndex, int dieIndex)
        {
            throw new NotImplementedException();
        }

        public void DisplayEarnScore(Guid playerId, int score)
        {
            throw new NotImplementedException();
        }

        public void DisplayTilePlaced(Guid playerId, int tileId, int tilestorageindex, int targetpos, int dieIndex)
        {
            throw new NotImplementedException();
        }

        public void DisplayRegionCompleted(Guid playerId, List<int> tileIds, int regionId)
        {
            throw new NotImplementedException();
        }

        public void DisplayCompletionBonusEarned(Guid playerId, FieldColor regionColor, int rank)
        {
            throw new NotImplementedException();
        }

        public void DisplayAdvanceOnShipTrack(Guid playerId, int newLevel)
        {
            throw new NotImplementedException();
        }

        public void DisplayScoreAnimals(Guid playerId, AnimalType animalType, int regionId)
        {
            throw new NotImplementedException();
        }

        public void DisplayTakeWorker(Guid playerId, int dieIndex)
        {
            throw new NotImplementedException();
        }

        public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId,
            int tileSlotIndex)
        {
            throw new NotImplementedException();
        }

        public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId)
        {
            throw new NotImplementedException();
        }

        public void DisplayTransferGoodsFromDepotToPlayer(Guid playerId, int depotIndex, List<int> addedGoods)
        {
            throw new NotImplementedException();
        }

        public void DisplayPlayerEarnedMineSilverlings(Guid playerId, List<int> mineIds)
        {
            throw new NotImplementedException();
        }

        public void DisplayGameEndScoring(Guid playerId, int tradegoodscore, int silverlingscore, int workerscore)
        {
            throw new NotImplementedException();
        }

        public void InteractionTakeTileFreely(Guid playerId, List<FieldColor> allowedColors, int buildingTile)
        {
            throw new NotImplementedException();
        }

        public void InteractionPlaceTileFreely(Guid playerId, int buildingTile)
        {
            throw new NotImplementedException();
        }

        public void InteractionSellGoodsFreely(Guid playerId, int buildingTile)
        {
            throw new NotImplementedException();
        }

        public void InteractionEndTurn(Guid playerId)
        {
            throw new NotImplementedException();
        }

        public void InteractionChooseMapPlaceCastle(Guid playerId, int optionalboardid)
        {
            throw new NotImplementedException();
        }

        public void InteractionThrowDice(Guid playerId, int dieamount)
        {
            throw new NotImplementedException();
        }

        public void InteractionPlayerTurn(Guid playerId)
        {
            throw new NotImplementedException();
        }

        public void InteractionCastleBonusAction(Guid playerId, int buildingTile)
        {
            throw new NotImplementedException();
        }

        public void InteractionTakeGoods(Guid playerId, bool limited, int previousdepot)
        {
            throw new NotImplementedException();
        }

        public void InteractionSelectGoodsToIgnore(Guid playerId, int depotIndex, int amountToIgnore)
        {
            throw new NotImplementedException();
        }

        public void RequestEndTurn(Guid playerId)
        {
            throw new NotImplementedException();
        }

        public void RequestCompleteIntegerList(Guid playerId, List<int> list)
        {
            throw new NotImplementedException();
        }

        public void RequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId)
        {
            throw new NotImplementedException();
        }

        public void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex,
            int tileSlotIndex)
        {
            throw new NotImplementedException();
        }

        public void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
        {
            throw new NotImplementedException();
        }

        public void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex)
        {
            throw new NotImplementedException();
        }

        public void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex,
            int tileSlotIndex)
        {
            throw new NotImplementedException();
        }

        public void RequestTakeWorker(Guid playerId, int dieIndex)
        {
            throw new NotImplementedException();
        }

        public void RequestCompleteInteger(Guid playerId, int integer)
        {
            throw new NotImplementedException();
        }
    }
}
