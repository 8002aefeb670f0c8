namespace garvoVo.BaseLogic.BaseController
{
    /// <summary>
    /// What carries a match's moves and prompts between the rules and a player, a client, an AI
    /// or the game server; each game defines its calls.
    /// </summary>
    public interface IMessageManagerBase
    {
    }
}
