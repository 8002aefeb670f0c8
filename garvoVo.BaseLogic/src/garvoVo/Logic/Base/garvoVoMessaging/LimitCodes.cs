/*
 * Serializable codes naming which limit applies: Friends or Games.
 */
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.Base.garvoVoMessaging;
using System;

namespace garvoVo.Logic.Base.garvoVoMessaging {
    [Serializable]
    public enum LimitCodes
    {
        Friends, Games
    }
}
