/*
 * Transposition table for a game-tree search: record stores a suggested move, score, depth and
 * bound flag per key in parallel arrays indexed by key modulo size, with the full key kept in
 * lockValues, and exact entries are also copied into the 32768-slot PV_lock/PV_move table.
 */
using System;

namespace garvoVo.Logic.BVB.Model
{
	[Serializable]
    public class Hash
	{
		public const ushort HASH_EXACT = 3;
		public const ushort HASH_BETA = 2;
		public const ushort HASH_ALPHA = 1;
		const ushort MASK_POP_COUNT = 65535;
		const ushort HASH_FLAG = 3;
		/// <summary>
		/// old_depth_flag packs each slot: bits 0–1 hold the flag, bits 2–14 the depth (so depths
		/// up to 8191 fit) and bit 15 the old mark.
		/// </summary>
		const ushort HASH_DEPTH = 32764;
		const ushort HASH_OLD = 32768;

        ushort[] old_depth_flag;
        public uint[] sugg;
        public short[] value;
        ulong[] lockValues;
	    public uint size;
		public ulong[] PV_lock;
		public uint[] PV_move;
	    public const ushort PV_size=(32 * 1024);

		public Hash()
		{
            set_dimension(128);
            PV_lock = new ulong[PV_size];
            PV_move = new uint[PV_size]; 
		}

        private void set_dimension(uint size_in_mb)
        {
            // Each slot takes 16 bytes across the four arrays (8+4+2+2), so 128 MB gives
            // 1048576*128/16 = 8388608 slots; the uint product overflows at 4096 MB or more.
            size = 1048576u * size_in_mb/16u;
            lockValues = new ulong[size];
            sugg = new uint[size];
            old_depth_flag = new ushort[size];
            value = new short[size];

            for (ulong x = 0; x < size; x++)
            {
                lockValues[x] = 0;
                old_depth_flag[x] = 0;
            }
        }

		public void clear_table()
		{

            for (ulong x = 0; x < size; x++)
			{
				lockValues[x] = 0;
				old_depth_flag[x] = 0;
			}

			for (int x = 0; x < PV_size;x++ )
			{
				PV_lock[x] = 0;
			}
		}


        public void record(ulong key, uint suggestion, ushort depth, ushort flag,
                           short score)
		{
            if (suggestion == Zobrist.RESIGN) //resignation should never be in the hash
			    return;
           
			ulong temp = key % size;

            // Replace when the slot is marked old, the new flag ranks higher (EXACT 3 > BETA 2 >
            // ALPHA 1), or the flags tie and depth is no lower; an empty slot reads as flag 0.
            // Otherwise the slot is marked old so the next record overwrites it: a stored BETA at
            // depth 6 (26) rejects ALPHA at depth 10 and becomes 32794.
            if ((((old_depth_flag[temp] & HASH_OLD) != 0) || (flag > (old_depth_flag[temp] & HASH_FLAG)))
                || ((flag == (old_depth_flag[temp] & HASH_FLAG)) && (depth >= (old_depth_flag[temp] & HASH_DEPTH) >> 2)))
            {
                lockValues[temp] = key;
                sugg[temp] = suggestion;
                value[temp] = score;
                old_depth_flag[temp] = (ushort) (flag | (depth << 2));
            }
            else
            {
                old_depth_flag[temp] |= HASH_OLD;
            }
            if (HASH_EXACT == flag)
            {
                PV_lock[key % PV_size] = key;
                PV_move[key % PV_size] = suggestion;
            }
        }

        public ushort probe(ulong key,int depth)
        {
            return 0;
        }

        /// <summary>
        /// Clears whatever entry occupies the key's slot, without comparing the stored lock.
        /// </summary>
        public void delete_entry(ulong key)
        {
            old_depth_flag[key % size] = 0;
            lockValues[key % size] = 0;
            PV_lock[key%PV_size] = 0;
        }
	}
}
