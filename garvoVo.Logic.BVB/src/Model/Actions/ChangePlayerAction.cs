/*
 * Serializable action record for switching from OldPlayer to NewPlayer; both constructors set Type
 * to ChangePlayer, and the copy constructor copies both Guids.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class ChangePlayerAction : BVBActionBase
    {
        public ChangePlayerAction(ChangePlayerAction action)
        {
            Type=ActionType.ChangePlayer;
            NewPlayer = action.NewPlayer;
            OldPlayer = action.OldPlayer;
        }

        public Guid NewPlayer { get; set; }

        public Guid OldPlayer { get; set; }

        public ChangePlayerAction()
        {
            Type=ActionType.ChangePlayer;
        }
    }
}
