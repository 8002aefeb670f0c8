/*
 * Counts played, won and lost matches, kept apart for friendly matches, plus current and highest
 * ELO scores; Combine merges two statistics into one.
 */
namespace garvoVo.BaseLogic.BaseModel
{
public interface IGameStatistics {
        int PlayedMatches { get; set; }
        int WonMatches { get; set; }
        int LostMatches { get; set; }

        int PlayedFriendlyMatches { get; set; }
        int WonFriendlyMatches { get; set; }
        int LostFriendlyMatches { get; set; }

        int HighestELOScore { get; set; }
        int CurrentELOScore { get; set; }

        IGameStatistics Combine(IGameStatistics first, IGameStatistics second);
    }

}
