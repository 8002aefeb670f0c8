/*
 * Serializable notification kinds: UseenEnded, MyTurn and OtherTurn.
 */
using garvoVo.BaseLogic.BaseModel;
using System;

namespace garvoVo.BaseLogic.garvoVoMessaging.Messages
{
    [Serializable]
    public enum NotifyGameType
    {
        UseenEnded,
        MyTurn,
        OtherTurn
    }
}
