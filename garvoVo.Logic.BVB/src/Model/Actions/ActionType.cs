/*
 * Enumerates the kinds of action a game step can have. Most members carry the NoComplete
 * attribute; only Optional, RoundStart and the last six members do not.
 */
using System;
using garvoVo.BaseLogic.Generation;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Logic.BVB.Model.Actions
{
    /// <summary>
    /// The members have implicit values that follow declaration order, so inserting or reordering a
    /// member changes the number of every later member.
    /// </summary>
    [Serializable]
    public enum ActionType
    {
        Optional,
        [NoComplete]
        Continue,
        [NoComplete]
        StartGame,
        [NoComplete]
        ScoringAndEndGame,
        [NoComplete]
        PhaseStart,
        [NoComplete]
        MapSideChoicePhase,
        [NoComplete]
        MapChoiceAndPlaceCastle,
        [NoComplete]
        EndTurn,
        RoundStart,
        [NoComplete]
        ChangePlayer,
        [NoComplete]
        PlayerTurn,

        [NoComplete]
        TakeTile,
        [NoComplete]
        PlaceTile,
        [NoComplete]
        SellGoods,
        [NoComplete]
        TakeWorker,
        [NoComplete]
        BuyTile,

        [NoComplete]
        Building,
        [NoComplete]
        ShipUpgrade,
        [NoComplete]
        Pasture,
        [NoComplete]
        Castle,
        SellGoodsFreely,
        TakeTileFreely,
        PlaceTileFreely,
        TakeGoods, 
        SelectGoodsToIgnore,
        ThrowDie
    }
}
