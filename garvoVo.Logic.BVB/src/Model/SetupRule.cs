/*
 * Enumerates the setup rules: basic setup, flip-side choice, or a randomly set map.
 */
using System;
using garvoVo.BaseLogic.Generation;

namespace garvoVo.Logic.BVB.Model
{
    [Serializable]
    public enum SetupRule
    {
        BasicSetup,
        FlipSideChoice,
        RandomSetMap
    }
}
