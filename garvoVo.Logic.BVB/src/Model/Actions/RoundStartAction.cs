/*
 * Action holding round-start values named undo plus a white die value; copying keeps only Type.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BVB.Model.Actions
{
	[Serializable]
	public class RoundStartAction : BVBActionBase
	{
		public RoundStartAction()
		{
            Type = ActionType.RoundStart;
            undoGoodValue = -1;
		}

		public int undoGoodValue { get; set; }

		public GamePhase undoGamePhase { get; set; }

		public List<bool> undoUsedSilverlings { get; set; }

		public List<Guid> undoPlayerOrder { get; set; }

        public List<Guid> undoAwaitingInput { get; set; }

		public int whiteDieValue { get; set; }

		/// <summary>
		/// Unlike the parameterless constructor, this one does not set undoGoodValue to -1, so a
		/// copy holds 0.
		/// </summary>
		public RoundStartAction(RoundStartAction action)
		{
            Type = ActionType.RoundStart;
		}
	}
}
