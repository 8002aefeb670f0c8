/*
 * Serializable marker action with no data of its own; both constructors only set Type to
 * StartGame.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Actions
{
    [Serializable]
    public class StartGameAction : BVBActionBase
    {

        public StartGameAction()
        {
            Type = ActionType.StartGame;
        }

        public StartGameAction(StartGameAction action)
        {
            Type = ActionType.StartGame;
        }
    }
}
