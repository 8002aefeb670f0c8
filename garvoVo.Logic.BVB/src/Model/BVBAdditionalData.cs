/*
 * Holds a game's setup choices, namely random seed, setup rule and timeout mode, as a serializable
 * object attached to the game.
 */
using System;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Social;

namespace garvoVo.Logic.BVB.Model
{
    /// <summary>
    /// Setup data stored with a game.
    /// </summary>
    [Serializable]
    public class BVBAdditionalData : IAdditionalGameData
    {
        public int RandomSeed { get; set; }

        public SetupRule SetupRule { get; set; }

        public CustomGameTimeoutMode CustomGameTimeoutMode { get; set; }
    }
}
