using garvoVo.BaseLogic.Social;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// The game's own setup data that a lobby description carries into a match.
    /// </summary>
    public interface IAdditionalGameData
    {
        CustomGameTimeoutMode CustomGameTimeoutMode { get; set; }
    }
}
