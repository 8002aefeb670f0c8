/*
 * Action whose copy constructor sets only Type. In any copy the two undo values keep their
 * defaults, and undoAwaitingInput is null rather than an empty list.
 */
using System;
using System.Collections.Generic;


namespace garvoVo.Logic.BVB.Model.Actions
{
	[Serializable]
	public class PlayerTurnAction : BVBActionBase
	{

		public PlayerTurnAction()
		{
            Type = ActionType.PlayerTurn;
		}

		public PlayerTurnAction(PlayerTurnAction action)
		{
            Type = ActionType.PlayerTurn;
		}

		public GamePhase undoGamePhase { get; set; }

		public ActiveRoundDescription undoRoundDescription { get; set; }

        public List<Guid> undoAwaitingInput { get; set; }
	}
}
