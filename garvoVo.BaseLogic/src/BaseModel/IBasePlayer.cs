/*
 * Player contract with identity, display data, score, and AI and dropout flags; the generic form
 * adds typed Stats, while BaseStatistics returns statistics untyped.
 */
using System;

namespace garvoVo.BaseLogic.BaseModel {

    public interface IBasePlayerBase {
        Guid Id { get; set; }
        string Name { get; set; }
        float Score { get; set; }

        string ImageUrl { get; set; }

        bool IsAI { get; set; }
        bool DroppedOut { get; set; }
        IGameStatistics BaseStatistics();
    }

    public interface IBasePlayer<T,Q> : IBasePlayerBase
        where T : IBasePlayer<T,Q>
        where Q : IGameStatistics {
        Q Stats { get; set; }
    }
}
