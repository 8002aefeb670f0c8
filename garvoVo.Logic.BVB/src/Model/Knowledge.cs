namespace garvoVo.Logic.BVB.Model
{
    /// <summary>
    /// Knowledge types, as Player.CollectedKnowledge holds them (a knowledge tile's id less 21).
    /// </summary>
    public static class Knowledge
    {
        public const int CanPlaceSameBuidlingsNextToEachOther = 1;
        public const int AccessCastleDepot = 6;
    }
}
