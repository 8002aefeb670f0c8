/*
 * Serializable plain data for one tile: id, color, building type, animal type and amount, and
 * knowledge type, with no behavior.
 */
using System;

namespace garvoVo.Logic.BVB.Model
{
    [Serializable]
    public class Tile
    {
        public int Id { get; set; }

        public FieldColor Color { get; set; }

        public BuildingType BuildingType { get; set; }

        public AnimalType AnimalType { get; set; }

        public int AnimalAmount { get; set; }

        public int KnowledgeType { get; set; }

    }

}
