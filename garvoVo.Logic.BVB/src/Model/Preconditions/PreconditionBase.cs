/*
 * Serializable base data pairing a PreconditionType with an Unblocked flag.
 */
using System;

namespace garvoVo.Logic.BVB.Model.Preconditions
{
    [Serializable]
    public class PreconditionBase
    {
        public PreconditionType Type { get; set; }

        public bool Unblocked { get; set; }

    }
}
