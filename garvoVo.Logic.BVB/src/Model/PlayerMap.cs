/*
 * Holds one player's board: field objects, regions by id, BB7x7 bitboards of filled and reachable
 * fields, and per-die-number and per-color bitboards with matching id lists. The copy constructor
 * deep-copies all of it, so a copy can be changed without touching the source.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BVB.Model
{
    [Serializable]
    public class PlayerMap
    {
        public Field[] Fields { get; set; }

        public Dictionary<int, Region> Regions { get; set; }

        public BB7x7 FilledFields { get; set; }

        public BB7x7[] DieNumberBitBoards { get; set; }

        public BB7x7[] FieldColorBitBoards { get; set; }

        public List<int>[] FieldColorIds { get; set; }

        public List<int>[] DieNumberIds { get; set; }

        public int Id { get; set; }

        public int FirstCastlePos { get; set; }

        public List<int> ReachableFieldIds { get; set; }

        public BB7x7 ReachableFieldBB { get; set; }

        public BB7x7 OpenFieldsOfCost(int workerCost)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only ReachableFieldBB is created here; the arrays, lists and dictionary stay null until
        /// set, and copying such a map throws NullReferenceException.
        /// </summary>
        public PlayerMap()
        {
            ReachableFieldBB=new BB7x7();
        }

        /// <summary>
        /// Assumes the source has 49 Fields entries and six entries in each per-number and
        /// per-color array; fewer throw IndexOutOfRangeException, and extra entries are dropped.
        /// </summary>
        public PlayerMap(PlayerMap copyFrom)
        {
            Fields = new Field[49];
            for (int i = 0; i < 49; i++)
            {
                // Null fields stay null in the copy rather than failing.
                Fields[i] = copyFrom.Fields[i]==null?null : new Field(copyFrom.Fields[i]);
            }
            Regions =new Dictionary<int, Region>();
            foreach (var keyPairValue in copyFrom.Regions)
            {
                Regions[keyPairValue.Key] = new Region(keyPairValue.Value);
            }
            FilledFields = new BB7x7(copyFrom.FilledFields);
            DieNumberBitBoards = new BB7x7[6];
            for (int i = 0; i < 6; i++)
            {
                DieNumberBitBoards[i] = new BB7x7(copyFrom.DieNumberBitBoards[i]);
            }
            FieldColorBitBoards = new BB7x7[6];
            for (int i = 0; i < 6; i++)
            {
                FieldColorBitBoards[i] = new BB7x7(copyFrom.FieldColorBitBoards[i]);
            }
            FieldColorIds=new List<int>[6];
            for (int i = 0; i < 6; i++)
            {
                FieldColorIds[i] = new List<int>(copyFrom.FieldColorIds[i]);
            }
            DieNumberIds = new List<int>[6];
            for (int i = 0; i < 6; i++)
            {
                DieNumberIds[i] = new List<int>(copyFrom.DieNumberIds[i]);
            }
            ReachableFieldIds= new List<int>(copyFrom.ReachableFieldIds);
            ReachableFieldBB = new BB7x7(copyFrom.ReachableFieldBB);
            Id = copyFrom.Id;
            FirstCastlePos = copyFrom.FirstCastlePos;
        }
    }
}
