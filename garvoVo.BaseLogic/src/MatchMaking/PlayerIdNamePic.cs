using System;

namespace garvoVo.BaseLogic.MatchMaking
{
    /// <summary>
    /// A player as a match is created for it: id, name and picture.
    /// </summary>
    [Serializable]
    public class PlayerIdNamePic
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string ImageUrl { get; set; }
    }
}
