using System;

namespace garvoVo.BaseLogic.Tools
{
    /// <summary>
    /// The game's generator. It is seeded, so the same seed gives the same sequence, and so the
    /// same game, on every platform.
    /// </summary>
    public class CoreClrRandom : Random
    {
        public CoreClrRandom(int seed) : base(seed)
        {
        }
    }
}
