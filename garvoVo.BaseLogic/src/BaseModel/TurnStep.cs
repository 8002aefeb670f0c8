using System;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// One step of a match's turn history.
    /// </summary>
    [Serializable]
    public class TurnStep
    {
        public TurnStep()
        {
        }

        public TurnStep(TurnStep copyFrom)
        {
        }
    }
}
