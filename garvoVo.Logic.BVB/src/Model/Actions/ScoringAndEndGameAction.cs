/*
 * Action holding only a phase value. Its copy constructor sets Type and leaves undoGamePhase at
 * its default.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
	[Serializable]
	public class ScoringAndEndGameAction : BVBActionBase
	{
		public ScoringAndEndGameAction()
		{
			Type = ActionType.ScoringAndEndGame;
		}

		public ScoringAndEndGameAction(ScoringAndEndGameAction action)
		{
			Type = ActionType.ScoringAndEndGame;
		}

		public GamePhase undoGamePhase { get; set; }
	}
}
