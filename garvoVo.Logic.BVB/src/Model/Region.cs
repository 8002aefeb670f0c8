/*
 * Serializable colored group of fields, kept both as an id list and as a BB7x7 bitboard, with
 * completion counters and a static id source.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BVB.Model
{
    [Serializable]
    public class Region
    {

        /// <summary>
        /// Shared by all Region instances; GetNextID returns it and then increments, giving 0, 1, 2
        /// and so on.
        /// </summary>
        static int nextId = 0;

        public int Id { get; set; }

        public FieldColor Color { get; set; }

        public int RegionSize { get; set; }

        public int NumberCompleted { get; set; }

        public List<int> FieldIds { get; set; }

        public BB7x7 LocationsBitBoard { get; set; }

        public int ActualCompletionPoints { get; set; }

        public Region()
        {
        }

        public Region(Region copyFrom)
        {
            Id = copyFrom.Id;
            Color = copyFrom.Color;
            RegionSize = copyFrom.RegionSize;
            NumberCompleted = copyFrom.NumberCompleted;
            FieldIds = new List<int>(copyFrom.FieldIds);
            LocationsBitBoard=new BB7x7(copyFrom.LocationsBitBoard);
            ActualCompletionPoints = copyFrom.ActualCompletionPoints;
        }

        /// <summary>
        /// Needs FieldIds and LocationsBitBoard set first, as the default constructor leaves them
        /// null. Adding the same field twice raises RegionSize and duplicates the id but leaves the
        /// bitboard unchanged.
        /// </summary>
        public void AddField(Field field)
        {
            RegionSize++;
            FieldIds.Add(field.Id);
            LocationsBitBoard.bb |= BB7x7.SINGLE_SQUARE[field.Id];
        }
       
        public static int GetNextID()
        {
            return nextId++;
        }


    }
}
