/*
 * Implements IBVBMessageManager with every method left empty, so game logic that reports turns,
 * display events and requests through that interface can run with a manager that produces no
 * output and changes no state. No call reads its arguments, so nulls, empty lists or out-of-range
 * indices pass through without error, and calls may come in any order and any number of times.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseController;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Logic.BVB.Controller
{
    //does nothing unless otherwise needed :p dummy :p 
public class BVBDummyMessageManager : IBVBMessageManager
{
    /// <summary>
    /// Interaction methods, like every other member here, return at once; no choice is prompted or
    /// returned, so a caller waiting on an answer through this manager gets none from here.
    /// </summary>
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

    public void DisplayAITakeover(Guid surrenderid)
    {
    }

    /// <summary>
    /// Display methods receive game events such as goods moved, tiles placed or scores earned;
    /// dropping them leaves the game model as it was, since nothing here writes to it.
    /// </summary>
    public void DisplayPlayerTurnEnded(Guid playerId)
    {
    }

    /// <summary>
    /// The scoreorder list isn't read or stored, so the caller keeps sole use of it.
    /// </summary>
    public void DisplayVictory(List<Guid> scoreorder)
    {
    }

    public void DisplayStartTutorial(int index)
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

    /// <summary>
    /// Two forms of the tile-taken event exist: this one with tileSlotId and the one below, spelled
    /// DiplayPlayerTookTile, without it; both are no-ops.
    /// </summary>
    public void DisplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot, int tileSlotId)
    {
    }

    public void DiplayPlayerTookTile(Guid playerId, int depotIndex, int tileId, int targetslot)
    {
    }

    public void DisplayDieChanged(Guid playerId, int dieIndex, int requiredWorkers, int targetNumber)
    {
    }

    /// <summary>
    /// DisplaySellGoods is overloaded with and without a dieIndex; both forms ignore their
    /// arguments.
    /// </summary>
    public void DisplaySellGoods(Guid playerId, int goodsStorageIndex, int dieIndex)
    {
    }

    public void DisplaySellGoods(Guid playerId, int goodsStorageIndex)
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
    /// DisplayTakeTile likewise has a six-argument form with tileSlotIndex and a five-argument form
    /// without it; neither does anything.
    /// </summary>
    public void DisplayTakeTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int tileDepotIndex, int tileId, int tileSlotIndex)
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
    /// allowedColors may be null or empty here, since the list is never enumerated.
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

    /// <summary>
    /// Request methods such as RequestTakeTile or RequestSellGoods also discard their parameters,
    /// so routing a request through this manager never changes a tile, good, worker or turn.
    /// </summary>
    public void RequestEndTurn(Guid playerId)
    {
    }

    public void RequestCompleteIntegerList(Guid playerId, List<int> list)
    {
    }

    public void RequestMapChoiceAndPlaceCastle(Guid playerId, bool optionalMap, int castlefieldId)
    {
    }

    public void RequestTakeTile(Guid playerId, int dieIndex, int tileDepotIndex, int tileId, int playerTileStorageIndex, int tileSlotIndex)
    {
    }

    public void RequestPlaceTile(Guid playerId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
    {
    }

    public void RequestSellGoods(Guid playerId, int dieIndex, int goodsStorageIndex)
    {
    }

    public void RequestBuyTile(Guid playerId, int tileId, int playerTileStorageIndex, int tileStorageIndex, int tileSlotIndex)
    {
    }

    public void RequestTakeWorker(Guid playerId, int dieIndex)
    {
    }

    /// <summary>
    /// RequestCompleteInteger and RequestCompleteIntegerList accept any value, including negative
    /// numbers or a null list, without effect.
    /// </summary>
    public void RequestCompleteInteger(Guid playerId, int integer)
    {
    }
}
}
