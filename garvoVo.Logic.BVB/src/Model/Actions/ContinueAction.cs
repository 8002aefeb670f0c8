/*
 * Serializable action record of type Continue that can hold an ActiveRoundDescription in
 * oldRoundDescription; both constructors set Type to Continue.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class ContinueAction : BVBActionBase
    {
        public ActiveRoundDescription oldRoundDescription { get; set; }

        public ContinueAction(ContinueAction action)
        {
            Type=ActionType.Continue;
        }

        public ContinueAction()
        {
            Type=ActionType.Continue;
        }
    }
}
