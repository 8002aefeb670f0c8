/*
 * Contract for an action that carries the Guid of its undo player.
 */
using System;

namespace garvoVo.BaseLogic.BaseModel
{

    public interface ActionBase
    {
        Guid UndoPlayer { get; set; }
    }
}
