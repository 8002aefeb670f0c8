/*
 * Receives stream messages as plain objects, and is handed the game it works on through SetGame.
 */
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.BaseLogic.garvoVoMessaging
{
    public interface IReloadMessageManager
    {
        void HandleMessage(object concreteStreamMessage);

        void SetGame(IBaseGameBase game);
    }
}
