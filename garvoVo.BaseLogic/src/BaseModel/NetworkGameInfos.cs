using System;

namespace garvoVo.BaseLogic.BaseModel
{
    /// <summary>
    /// What a match played over the game server keeps from its lobby description.
    /// </summary>
    [Serializable]
    public class NetworkGameInfos
    {
        public IAdditionalGameData AdditionalGameData { get; set; }

        public NetworkGameInfos()
        {
        }

        /// <summary>
        /// The additional data is shared with the source, not copied.
        /// </summary>
        public NetworkGameInfos(NetworkGameInfos copyFrom)
        {
            AdditionalGameData = copyFrom.AdditionalGameData;
        }
    }
}
