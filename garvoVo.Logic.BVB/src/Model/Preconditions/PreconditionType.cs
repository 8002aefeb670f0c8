using System;

namespace garvoVo.Logic.BVB.Model.Preconditions
{
    /// <summary>
    /// The kinds of precondition an action may carry; no kind is defined yet.
    /// </summary>
    [Serializable]
    public enum PreconditionType
    {
    }
}
