/*
 * Serializable marker action with no data; both constructors only set Type to Optional.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class OptionalAction : BVBActionBase
    {
        public OptionalAction()
        {
            Type=ActionType.Optional;
        }

        public OptionalAction(OptionalAction action)
        {
            Type=ActionType.Optional;
        }
    }
}
