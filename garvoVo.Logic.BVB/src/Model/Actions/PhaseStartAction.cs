/*
 * Action whose copy constructor sets only Type, leaving undoTileDepots null and the other two undo
 * properties at their defaults.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
	[Serializable]
	public class PhaseStartAction : BVBActionBase
	{

		public PhaseStartAction()
		{
            Type = ActionType.PhaseStart;
		}

		public PhaseStartAction(PhaseStartAction action)
		{
            Type = ActionType.PhaseStart;
		}

        public TileDepot[] undoTileDepots { get; set; }

		public TileDepot undoCentralDepot { get; set; }

	    public GamePhase undoGamePhase { get; set; }
	}
}
