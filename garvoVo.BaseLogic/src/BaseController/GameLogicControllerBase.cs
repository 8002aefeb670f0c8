using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.BaseLogic.BaseController
{
    /// <summary>
    /// A game's rules as the game server starts its matches.
    /// </summary>
    public abstract class GameLogicControllerBase<TGame, TPlayer, TStats>
        where TGame : IBaseGame<TGame, TPlayer, TStats>
        where TPlayer : IBasePlayer<TPlayer, TStats>
        where TStats : IGameStatistics
    {
        public abstract void StartGame(TGame game, IMessageManagerBase messageManager);
    }
}
