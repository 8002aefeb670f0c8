/*
 * Holds Zobrist hashing state for search: the current key, piece-id index maps, nested tables of
 * 64-bit values, and constants that pack a move into a uint code. The move type sits in bits 0–2,
 * and each other field is read by shifting right by its SHIFT and masking with its MASK.
 */
using System;
using System.Security.Cryptography;
using garvoVo.BaseLogic.AI;

namespace garvoVo.Logic.BVB.Model
{
    [Serializable]
    public class Zobrist
    {
        public ulong zobristKey;

        public int[] pieceIdToIndex;

        public int[] indexToPieceId;

        public ulong[][][][][] zobristPieceOnBoard;

        public ulong[][][] zobristPieceInBag;

        public ulong[][][] zobristTreasures;

        public ulong[] zobristPlayerTurn;

        public ulong zobristInMushroom;

        public ulong zobristLastRound;

        public const uint END_TURN = 1;

        public const uint REFILL_BAG = 2;

        public const uint EXCHANGE = 3;

        public const uint PLACE_ANIMAL = 4;

        public const uint PLACE_SQUIRREL = 5;

        public const uint PLACE_PIECE = 6;

        /// <summary>
        /// Hash.record returns early for a suggestion equal to RESIGN.
        /// </summary>
        public const uint RESIGN = 7;

        public const uint MOVE_TYPE_MASK = 7;

        public const int FROM_TREASURE_SHIFT = 3;

        public const uint FROM_TREASURE_MASK = 3;

        public const int TO_TREASURE_SHIFT = 5;

        public const uint TO_TREASURE_MASK = 3;

        /// <summary>
        /// SHORT_PIECE_INDEX spans bits 3–8, the same bits as the two treasure fields, and FLIPPED
        /// and USE_NUT both use bit 11, so a code can carry only one reading of those bits.
        /// </summary>
        public const int SHORT_PIECE_INDEX_SHIFT = 3;

        public const uint SHORT_PIECE_INDEX_MASK = 63;

        public const int ORIENT_SHIFT = 9;

        public const uint ORIENT_MASK = 3;

        public const int FLIPPED_SHIFT = 11;

        public const uint FLIPPED_MASK = 1;

        public const int USE_NUT_SHIFT = 11;

        public const uint USE_NUT_MASK = 1;

        /// <summary>
        /// Example: PLACE_PIECE with location 20 packs as (20 &lt;&lt; 12) | 6 = 81926; 81926 &amp;
        /// 7 gives 6 and (81926 &gt;&gt; 12) &amp; 127 gives 20, so locations 0–127 fit.
        /// </summary>
        public const int LOCATION_SHIFT = 12;

        public const uint LOCATION_MASK = 127;

        public const int BAG_INDEX_SHIFT = 19;

        public const uint BAG_INDEX_MASK = 7;

        public const int PLAYER_INDEX_SHIFT = 22;

        public const uint PLAYER_INDEX_MASK = 7;

        public const uint FORREST_PATH = 7;

        public Zobrist(Game game)
        {
            
        }

        public void ValueCopy(Zobrist zCopy)
        {

        }


        /// <summary>
        /// Fills eight bytes from game.RandGenerator and joins them with BitConverter in the
        /// machine's byte order, so the value repeats only as far as that generator's sequence
        /// does.
        /// </summary>
        private ulong Random64Bits(Game game)
        {
            //Take 64 random bits and put them together.

            byte[] zobristBytes = new byte[8];
            game.RandGenerator.NextBytes(zobristBytes);

            return BitConverter.ToUInt64(zobristBytes, 0);
        }


        public void refreshZobrist(Game game)
        {
        }


        public uint ActionToCode(Game game, AIActionHolder action)
        {
            return 0;
        }

        public AIActionHolder CodeToAction(Game game, uint code)
        {
            return new AIActionHolder();
        }
    }
}
