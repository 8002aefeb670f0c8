/*
 * Serializable depot of tile slots, where TileIDs holds a tile id per slot, with -1 marking an
 * empty slot, alongside a HasColor flag array.
 */
using System;

namespace garvoVo.Logic.BVB.Model
{
    [Serializable]
    public class TileDepot
    {

        public TileDepot(TileDepot tileDepot)
        {
            CopyFrom(tileDepot);
        }

        public TileDepot()
        {
        }

        public bool[] HasColor { get; set; }

        public int[] TileIDs { get; set; }

        /// <summary>
        /// Allocates fresh arrays of the source's lengths, so the copy shares no array with it; a
        /// source with null arrays throws.
        /// </summary>
        public void CopyFrom(TileDepot copyFrom)
        {
            TileIDs=new int[copyFrom.TileIDs.Length];
            for (int i = 0; i < TileIDs.Length; i++)
            {
                TileIDs[i]=copyFrom.TileIDs[i];
            }
            HasColor=new bool[copyFrom.HasColor.Length];
            for (int i = 0; i < HasColor.Length; i++)
            {
                HasColor[i]=copyFrom.HasColor[i];
            }
        }

        public bool HasTile()
        {
            // Any id of 0 or more counts as a tile: {-1, 12, -1} returns true, all -1 returns
            // false.
            for (int i = 0; i < TileIDs.Length; i++)
            {
                if(TileIDs[i]>-1)
                    return true;
            }
            return false;
        }

        public void Clear()
        {
            for (int i = 0; i < TileIDs.Length; i++)
            {
                TileIDs[i] = -1;
            }
            for (int i = 0; i < HasColor.Length; i++)
            {
                HasColor[i] = false;
            }
        }
    }

}
