/*
 * Action with no properties of its own; both constructors only set the ShipUpgrade tag.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
	[Serializable]
	public class ShipUpgradeAction : BVBActionBase
	{
		public ShipUpgradeAction()
		{
            Type = ActionType.ShipUpgrade;
		}

		public ShipUpgradeAction(ShipUpgradeAction action)
		{
            Type = ActionType.ShipUpgrade;
		}
	}
}
