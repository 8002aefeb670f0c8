/*
 * Represents a set of squares on a seven-by-seven grid as the bits of a ulong, with square (X, Y)
 * stored as bit 7 * Y + X and only the cells marked in ON_BOARD forming the playing area.
 * Operators combine sets bitwise, and ~ and << mask their result with ALL_MASK. ShiftDirection
 * moves every square one step along one of six directions, and NeighboringEmpty ORs those six
 * shifts to find free squares next to occupied ones. Static helpers convert between coordinates,
 * indices and index lists, count or scan set bits, and print a set to the console for debugging.
 */
using System;
using System.Collections.Generic;

namespace garvoVo.Logic.BVB.Model
{
    [System.Serializable]
    public class BB7x7
    {
        /// <summary>
        /// Each value from NE to NW indexes OFFSET. COUNT is the number of directions and is the
        /// loop bound in NeighboringEmpty; ShiftDirection throws on it.
        /// </summary>
        public enum Direction
        {
            NE = 0,
            E,
            SE,
            SW,
            W,
            NW,
            COUNT,
        }

        /// <summary>
        /// Raw bit set in which bit i is square index i, so only the low 49 bits (SINGLE_SQUARE
        /// entries 0 to 48) can name a square.
        /// </summary>
        public ulong bb { get; set; }

        public BB7x7(BB7x7 other)
        {
            this.bb = other.bb;
        }

        /// <summary>
        /// Stores the value as given, with no ALL_MASK applied, so bits outside the mask survive
        /// until ~ or &lt;&lt; masks them.
        /// </summary>
        public BB7x7(ulong bitboard)
        {
            bb = bitboard;
        }

        public BB7x7()
        {
            bb = 0;
        }

        /// <summary>
        /// Sets the single bit for the coordinate. For (3, 2) the index is 7 * 2 + 3 = 17, giving
        /// 131072; an index outside 0 to 48 throws IndexOutOfRangeException.
        /// </summary>
        public BB7x7(Coordinate coordinate)
        {
            bb = SINGLE_SQUARE[ (7 * coordinate.Y) + coordinate.X ];
        }

        /// <summary>
        /// ORs in each coordinate's bit. An empty list yields 0, and a repeated coordinate sets the
        /// same bit once.
        /// </summary>
        public BB7x7(List<Coordinate> coordinates)
        {
            bb = 0;
            foreach(Coordinate coord in coordinates)
            {
                bb |= SINGLE_SQUARE[(7 * coord.Y) + coord.X];
            }
        }


        /// <summary>
        /// Each binary operator returns a new BB7x7 and leaves both operands unchanged.
        /// </summary>
        public static BB7x7 operator |(BB7x7 bb1, BB7x7 bb2)
        {
            return new BB7x7(bb1.bb | bb2.bb);
        }

        /// <summary>
        /// Compares only the ulong values and reads .bb from both operands, so neither may be null.
        /// </summary>
        public static bool operator ==(BB7x7 bb1, BB7x7 bb2)
        {
            return bb1.bb == bb2.bb;
        }

        public static bool operator !=(BB7x7 bb1, BB7x7 bb2)
        {
            return !(bb1.bb == bb2.bb);
        }

        public static BB7x7 operator &(BB7x7 bb1, BB7x7 bb2)
        {
            return new BB7x7(bb1.bb & bb2.bb);
        }

        public static BB7x7 operator ^(BB7x7 bb1, BB7x7 bb2)
        {
            return new BB7x7(bb1.bb ^ bb2.bb);
        }


        /// <summary>
        /// Complements the bits and keeps only those inside ALL_MASK, so bits outside it stay clear
        /// instead of turning on.
        /// </summary>
        public static BB7x7 operator ~(BB7x7 bb)
        {
            return new BB7x7(~bb.bb & ALL_MASK);
        }

        /// <summary>
        /// Masks with ALL_MASK so bits shifted beyond it are dropped. The right shift below needs
        /// no mask because it only brings in zeros.
        /// </summary>
        public static BB7x7 operator <<(BB7x7 bb, int n)
        {
            return new BB7x7((bb.bb << n) & (ALL_MASK));
        }

        public static BB7x7 operator >>(BB7x7 bb, int n)
        {
            return new BB7x7(bb.bb >> n);
        }

        /// <summary>
        /// Moves every set square one step in dir and returns the raw ulong. It first ANDs with the
        /// direction's NOT_ mask, so squares that mask clears are dropped rather than moved. It
        /// then shifts by OFFSET[dir]: left for a positive offset, right by the negated value for a
        /// negative one. Example: square (2, 3) is index 23, and NE adds 8, giving 31, which is (3,
        /// 4).
        /// </summary>
        public static ulong ShiftDirection(BB7x7 bb, Direction dir)
        {
            ulong ret = bb.bb;

            switch (dir)
            {
                case Direction.NE:
                    ret &= NOT_NE_CORNER;
                    break;
                case Direction.E:
                    ret &= NOT_E_CORNER;
                    break;
                case Direction.SE:
                    ret &= NOT_SE_CORNER;
                    break;
                case Direction.SW:
                    ret &= NOT_SW_CORNER;
                    break;
                case Direction.W:
                    ret &= NOT_W_CORNER;
                    break;
                case Direction.NW:
                    ret &= NOT_NW_CORNER;
                    break;
                // COUNT, and any value cast to Direction outside 0 to 5, ends here.
                default:
                    throw new Exception("Unknown direction");
            }

            // OFFSET is indexed by the enum's integer value, so the enum order must match OFFSET's
            // order of NE, E, SE, SW, W, NW.
            if (OFFSET[(int)dir] > 0)
            {
                return ret << OFFSET[(int)dir];
            }
            else
            {
                return ret >> -OFFSET[(int)dir];
            }
        }



        #region constants

        /** Boolean mask for the field being on the board. */
        public static readonly bool[] ON_BOARD = new bool[]{
        true, true, true, true, false, false, false,
        true, true, true, true, true, false, false,
        true, true, true, true, true, true, false,
        true, true, true, true, true, true, true,
        false, true, true, true, true, true, true,
        false, false, true, true, true, true, true,
        false, false, false, true, true, true, true
    };

        /**
     * Offset for adjacent fields of neighbor directions.
     * NE, E, SE, SW, W, NW
     */
        public static readonly int[] OFFSET = {8, 1, -7, -8, -1, 7};
        /// <summary>
        /// Starting value for the OR accumulation in NeighboringEmpty.
        /// </summary>
        public static readonly ulong EMPTY = 0;
        /// <summary>
        /// Bounds the results of the ~ and &lt;&lt; operators.
        /// </summary>
        public static readonly ulong ALL_MASK = 532060279132047uL;

        // North East corner
        public static readonly ulong NE_CORNER = 529981918674944uL;

        // East corner
        public static readonly ulong E_CORNER = 283691314579464uL;

        // South east corner
        public static readonly ulong SE_CORNER = 134744079uL;

        // South west corner
        public static readonly ulong SW_CORNER = 2113679uL;

        // West corner
        public static readonly ulong W_CORNER = 35322350026881uL;

        // North west corner
        public static readonly ulong NW_CORNER = 527903559254016uL;


        // NO North east corner
        public static readonly ulong NOT_NE_CORNER = 2078360457103uL;

        // NO East corner
        public static readonly ulong NOT_E_CORNER = 248368964552583uL;

        // NO South east corner
        public static readonly ulong NOT_SE_CORNER = 532060144387968uL;

        // NO South west corner
        public static readonly ulong NOT_SW_CORNER = 532060277018368uL;

        // NO West corner
        public static readonly ulong NOT_W_CORNER = 496737929105166uL;

        // NO North west corner
        public static readonly ulong NOT_NW_CORNER = 4156719878031uL;



        /// <summary>
        /// Entry i is 1 shifted left by i, for i from 0 to 48, so indexing it by 7 * Y + X yields
        /// the bit of one square.
        /// </summary>
        public static readonly ulong[] SINGLE_SQUARE =
                {
        1uL,
        2uL,
        4uL,
        8uL,
        16uL,
        32uL,
        64uL,
        128uL,
        256uL,
        512uL,
        1024uL,
        2048uL,
        4096uL,
        8192uL,
        16384uL,
        32768uL,
        65536uL,
        131072uL,
        262144uL,
        524288uL,
        1048576uL,
        2097152uL,
        4194304uL,
        8388608uL,
        16777216uL,
        33554432uL,
        67108864uL,
        134217728uL,
        268435456uL,
        536870912uL,
        1073741824uL,
        2147483648uL,
        4294967296uL,
        8589934592uL,
        17179869184uL,
        34359738368uL,
        68719476736uL,
        137438953472uL,
        274877906944uL,
        549755813888uL,
        1099511627776uL,
        2199023255552uL,
        4398046511104uL,
        8796093022208uL,
        17592186044416uL,
        35184372088832uL,
        70368744177664uL,
        140737488355328uL,
        281474976710656uL
        };


        /// <summary>
        /// m1, m2, m4 and h01 are the masks and multiplier used by bitcount's stepwise parallel
        /// sum.
        /// </summary>
        public static readonly ulong m1 = 0x5555555555555555UL;
        public static readonly ulong m2 = 0x3333333333333333;
        public static readonly ulong m4 = 0x0f0f0f0f0f0f0f0f;
        public static readonly ulong h01 = 0x0101010101010101;

        /// <summary>
        /// Lookup table for bitscan: the top six bits of the product computed there index it to
        /// give a bit position.
        /// </summary>
        public static readonly int[] index64 = {
        0, 47,  1, 56, 48, 27,  2, 60,
        57, 49, 41, 37, 28, 16,  3, 61,
        54, 58, 35, 52, 50, 42, 21, 44,
        38, 32, 29, 23, 17, 11,  4, 62,
        46, 55, 26, 59, 40, 36, 15, 53,
        34, 51, 20, 43, 31, 22, 10, 45,
        25, 39, 14, 33, 19, 30,  9, 24,
        13, 18,  8, 12,  7,  6,  5, 63
    };


        #endregion

        #region Various helper methods

        /// <summary>
        /// Uses the same index rule as the Coordinate constructor, without a range check.
        /// </summary>
        public static int location(Coordinate coord)
        {
            return (7 * coord.Y) + coord.X;
        }

        /// <summary>
        /// Inverse of location: index 17 gives X = 17 % 7 = 3 and Y = 17 / 7 = 2, and (3, 2) maps
        /// back to 17.
        /// </summary>
        public static Coordinate coordinateFromIndex(int index)
        {
            return new Coordinate { X = index % 7, Y = index / 7 };
        }

        // Debug method
        public static void printBitBoard(BB7x7 bb)
        {
            // Prints rows from y = 6 down to 0, so higher Y appears higher on screen; cells
            // outside ON_BOARD print as a blank.
            for (int y = (7 - 1); y >= 0; y--)
            {
                for (int x = 0; x < 7; x++)
                {
                    if (!ON_BOARD[y * 7 + x])
                    {
                        Console.Write(" ");
                    }
                    else if (BB7x7.SquareOn(bb, x, y))
                    {
                        Console.Write("1");
                    }
                    else
                    {
                        Console.Write("0");
                    }
                }
                Console.WriteLine("");
            }
            Console.WriteLine("");
        }

        // Debug method
        public static void printHexBitBoard(BB7x7 bb)
        {
            for (int y = (7 - 1); y >= 0; y--)
            {
                // Indents each row by (6 - y) / 2 double spaces, plus one space on odd rows, to
                // stagger the rows as a hex grid. This gives y = 6 no indent, y = 5 one space, y =
                // 4 two spaces and y = 3 three spaces.
                for (int x = 0; x < (6 - y) / 2; x++)
                {
                    Console.Write("  ");
                }
                if (y % 2 == 1)
                {
                    Console.Write(" ");
                }
                for (int x = 0; x < 7; x++)
                {
                    if (!ON_BOARD[y * 7 + x])
                    {
                        Console.Write("  ");
                    }
                    else if (BB7x7.SquareOn(bb, x, y))
                    {
                        Console.Write("1 ");
                    }
                    else
                    {
                        Console.Write("0 ");
                    }
                }
                Console.WriteLine("");
            }
            Console.WriteLine("");
        }

        // Debug method
        public static void printLine(BB7x7 bb, int line)
        {
            // Writes one row with no trailing newline and without consulting ON_BOARD.
            for (int x = 0; x < 7; x++)
            {
                if (BB7x7.SquareOn(bb, x, line))
                {
                    Console.Write("1");
                }
                else
                {
                    Console.Write("0");
                }
            }
        }


        /// <summary>
        /// x and y are not range-checked; an index outside 0 to 48 throws.
        /// </summary>
        public static bool SquareOn(BB7x7 bb, int x, int y)
        {
            return (bb.bb & SINGLE_SQUARE[7 * y + x]) != 0;
        }


        /// <summary>
        /// Iterative implementation of https://www.chessprogramming.org/BitScan#Bitscan_using_de_Bruijn_Multiplication_.28Gerd_Isenberg.29
        /// </summary>
        public static int bitscan(ulong bb)
        {
            ulong debruijn64 = 0x03F79D71B4CB0A89L;
            // Zero has no set bit, so 63 is returned instead of a table lookup. BBtoList never
            // reaches this case because its loop stops at zero.
            if (bb == 0)
            {
                return 63;
            }
            // bb ^ (bb - 1) keeps the lowest set bit and sets every bit below it, so the product
            // depends only on that bit's position. For bb = 12 the XOR is 7, and the result is 2,
            // the index of the least significant set bit.
            return index64[((bb ^ (bb - 1)) * debruijn64) >> 58];
        }

        public static int bitscan(BB7x7 bb)
        {
            
            return BB7x7.bitscan(bb.bb);
        }

         public static int bitcount(BB7x7 bb){
         return BB7x7.bitcount(bb.bb);
         }

        /// <summary>
        /// Counts set bits by summing in parallel: first within pairs, then nibbles, then bytes.
        /// The multiply by h01 then adds all byte counts into the top byte, which the shift by 56
        /// extracts. For 11 (binary 1011) the result is 3.
        /// </summary>
        public static int bitcount(ulong bb)
        {

            ulong bbTemp = bb;

            bbTemp -= (bbTemp >> 1) & m1; //put count of each 2 bits into those 2 bits
            bbTemp = (bbTemp & m2) + ((bbTemp >> 2) & m2); //put count of each 4 bits into those 4 bits 
            bbTemp = (bbTemp + (bbTemp >> 4)) & m4; //put count of each 8 bits into those 8 bits 
            return (int)((bbTemp * h01) >> 56);  //returns left 8 bits of x + (x<<8) + (x<<16) + (x<<24) + ... 
        }


        public static List<int> BBtoList(BB7x7 bb)
        {
            //place ones in list with locations
            List<int> locations = new List<int>();
            // bb_t &= bb_t - 1 clears the lowest set bit on each pass, so the loop runs once per
            // set bit and indices come out in ascending order; bits 2 and 9 give [2, 9].
            for (ulong bb_t = bb.bb; bb_t != 0; bb_t &= (bb_t - 1))
            {
                int loc = BB7x7.bitscan(bb_t);
                locations.Add(loc);
            }
            return locations;
        }

        /// <summary>
        /// returns empty squares which are adjacent to squares on already placed tiles 
        /// </summary>
        public static ulong NeighboringEmpty(BB7x7 occupied)
        {
            ulong result_empty = EMPTY;

            // ORs the one-step shifts in all six directions, NE through NW, which marks every
            // square next to an occupied one.
            for (int dir = (int)Direction.NE; dir < ((int)Direction.COUNT); dir++)
            {

                result_empty |= ShiftDirection(occupied, (Direction)dir);
            }
            // Removes the occupied squares using the plain ulong complement, not BB7x7's ~
            // operator. With nothing occupied, the result is 0.
            return result_empty & ~occupied.bb;


        }

        #endregion
    }
}
