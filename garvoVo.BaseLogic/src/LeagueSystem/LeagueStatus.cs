/*
 * League lifecycle states, numbered zero through three in order.
 */
namespace garvoVo.BaseLogic.LeagueSystem
{
    public enum LeagueStatus
    {
        Uninitialized = 0, 
        Initializing = 1, 
        Running = 2, 
        Ended = 3
    }
}
