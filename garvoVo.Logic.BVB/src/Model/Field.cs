using System.Collections.Generic;

namespace garvoVo.Logic.BVB.Model
{
    [System.Serializable]
    public class Field
    {
        /// <summary>
        /// The Identifier for this field
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Defines the region it belongs to
        /// </summary>
        public int RegionId { get; set; }

        /// <summary>
        /// Defines the round index that corresponds to the turn when the tile has been placed.
        /// </summary>
        public int PlacedRoundIndex { get; set; }

        /// <summary>
        /// The value of the die this field is linked to
        /// </summary>
        public int DieNumber { get; set; }

        /// <summary>
        /// The Color of this field
        /// </summary>
        public FieldColor FieldColor { get; set; }

        /// <summary>
        /// Defines the Tile on this Field
        /// -1 if there is no Tile on this Field
        /// </summary>
        public int TileId { get; set; }

        /// <summary>
        /// Ids of all adjacent fields
        /// </summary>
        public List<int> NeighborIds { get; set; }

        // Empty constructor for testing
        public Field() { }

        /// <summary>
        /// RegionId and PlacedRoundIndex of -1 mean no region and not yet placed; TileId keeps its
        /// default of 0 here, not -1.
        /// </summary>
        public Field(FieldColor color)
        {
            FieldColor = color;
            RegionId = -1;
            PlacedRoundIndex = -1;
        }
 
        // Copy constructor
        public Field(Field copyFrom)
        {
            Id = copyFrom.Id;
            RegionId = copyFrom.RegionId;
            DieNumber = copyFrom.DieNumber;
            FieldColor = copyFrom.FieldColor;
            TileId = copyFrom.TileId;
            NeighborIds = new List<int>(copyFrom.NeighborIds);
            PlacedRoundIndex = copyFrom.PlacedRoundIndex;
        }
    }
}
