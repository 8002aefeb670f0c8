/*
 * Base class for the serializable game actions: an ActionType tag, lists of preconditions and
 * follow-up actions, and a player id, plus a factory that clones an action by its tag. CreateCopy
 * reads Type, casts the object to the class that tag names and calls that class's copy
 * constructor. Each subclass constructor sets Type, so the tag and the runtime class normally
 * agree.
 */
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BVB.Model.Actions;
using garvoVo.Logic.BVB.Model.Preconditions;
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BVB.Model.Actions
{
	[Serializable]
	public class BVBActionBase : ActionBase
	{
        /// <summary>
        /// CreateCopy dispatches on this. It has a public setter, so a tag that does not match the
        /// object's class makes the cast in CreateCopy throw InvalidCastException.
        /// </summary>
        public ActionType Type { get; set; }

		public List<PreconditionBase> Preconditions { get; set; }

		public List<BVBActionBase> FollowUpActions { get; set; }

        /// <summary>
        /// Important for undo action
        /// </summary>
        public Guid UndoPlayer { get; set; }

        /// <summary>
        /// Both lists start empty, so callers can add to them without null checks. Subclass
        /// constructors, copy constructors included, run this implicitly, so a copy gets fresh
        /// empty lists rather than the source's entries.
        /// </summary>
        public BVBActionBase()
		{
			Preconditions = new List<PreconditionBase>();
			FollowUpActions = new List<BVBActionBase>();
		}

		/// <summary>
		/// Example: an action tagged PlaceTile becomes a new PlaceTileAction that carries DieIndex,
		/// PlayerTileStorageIndex, TargetPosition and WorkersUsed. What a copy keeps is decided by
		/// each class's copy constructor, not here.
		/// </summary>
		public static BVBActionBase CreateCopy(BVBActionBase action)
		{
            // A null input yields null rather than an exception.
            if (action == null) { return null; }
            switch (action.Type)
            {
				case ActionType.Building: return new BuildingAction((BuildingAction) action);
                case ActionType.TakeTile: return new TakeTileAction((TakeTileAction)action);
                case ActionType.BuyTile: return new BuyTileAction((BuyTileAction)action);
                case ActionType.Castle: return new CastleAction((CastleAction)action);
                case ActionType.ChangePlayer: return new ChangePlayerAction((ChangePlayerAction)action);
                case ActionType.Continue: return new ContinueAction((ContinueAction)action);
                case ActionType.EndTurn: return new EndTurnAction((EndTurnAction)action);
                case ActionType.MapChoiceAndPlaceCastle: return new MapChoiceAndPlaceCastleAction((MapChoiceAndPlaceCastleAction)action);
                case ActionType.MapSideChoicePhase: return new MapSideChoicePhaseAction((MapSideChoicePhaseAction)action);
                case ActionType.Optional: return new OptionalAction((OptionalAction)action);
                case ActionType.Pasture: return new PastureAction((PastureAction)action);
                case ActionType.PhaseStart: return new PhaseStartAction((PhaseStartAction)action);
                case ActionType.PlaceTile: return new PlaceTileAction((PlaceTileAction)action);
                case ActionType.PlaceTileFreely: return new PlaceTileFreelyAction((PlaceTileFreelyAction)action);
                case ActionType.PlayerTurn: return new PlayerTurnAction((PlayerTurnAction)action);
                case ActionType.RoundStart: return new RoundStartAction((RoundStartAction)action);
                case ActionType.ScoringAndEndGame: return new ScoringAndEndGameAction((ScoringAndEndGameAction)action);
                case ActionType.SelectGoodsToIgnore: return new SelectGoodsToIgnoreAction((SelectGoodsToIgnoreAction)action);
                case ActionType.SellGoods: return new SellGoodsAction((SellGoodsAction)action);
                case ActionType.SellGoodsFreely: return new SellGoodsFreelyAction((SellGoodsFreelyAction)action);
                case ActionType.ShipUpgrade: return new ShipUpgradeAction((ShipUpgradeAction)action);
                case ActionType.StartGame: return new StartGameAction((StartGameAction)action);
                case ActionType.TakeGoods: return new TakeGoodsAction((TakeGoodsAction)action);
                case ActionType.TakeTileFreely: return new TakeTileFreelyAction((TakeTileFreelyAction)action);
                case ActionType.TakeWorker: return new TakeWorkerAction((TakeWorkerAction)action);
                case ActionType.ThrowDie: return new ThrowDieAction((ThrowDieAction)action);
            }
			// Reached by any tag without a case above; a new ActionType needs its own case here,
			// or copying it throws.
			throw new Exception("cant copy: " + action.Type);
		}


	}
}
