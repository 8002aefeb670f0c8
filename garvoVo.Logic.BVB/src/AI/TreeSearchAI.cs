/*
 * Chooses a move for one AI player of a tile-placement dice game. It runs an iterative-deepening
 * alpha-beta search on a private copy of the game, then sends the chosen action for the real game.
 * Every public Do* entry point leads into TreeSearch: the outer call clones the game and loops
 * over depths, and each inner call probes the hash table, generates moves and hands them to
 * SearchThroughMoves, which plays, scores and undoes each move. The recursion shares alpha, beta,
 * depthLeft, currDepth, thinkingPlayerScore and timeDone as fields. Leaves are scored by
 * EvaluateGame through EvaluatePlayer, weighted by a static personality table; PlayerParameters
 * and its helpers count the same features unweighted for training.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;

using garvoVo.BaseLogic.AI;
using garvoVo.BaseLogic.Helpers;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Model;
using garvoVo.Logic.BVB.Model.Actions;
using STAGE = garvoVo.Logic.BVB.AI.BaseBVBAI.STAGE;

namespace garvoVo.Logic.BVB.AI
{
    /// <summary>
    /// Class evaluation-board artificial intelligence. Implements the tree search and evaluates leaves by 
    /// the idea of a futures market. 
    /// </summary>
    public class TreeSearchAI : IBVBAI, IBaseAi
    {
        /// <summary>
        /// Given in number of turns of all players short of submitting passing
        /// </summary>
        public const int MIN_DEPTH = 1;

        public const int MAX_DEPTH = 4;

        /// <summary>
        /// Shortcut to a large value
        /// </summary>
        public const int INF = 31000;

        /// <summary>
        /// Score of a won position
        /// </summary>
        public const int WIN = 30000;

        /// <summary>
        /// Value of moves suggested by a search
        /// </summary>
        public const int SORT_KILLER = 25000;

        /// <summary>
        /// Move-ordering priorities: a principal-variation move (29000) ranks above a
        /// hash-suggested move (27000), which ranks above a killer (25000). All three stay below
        /// WIN (30000).
        /// </summary>
        public const int SORT_PV = 29000;

        public const int SORT_SUGG = 27000;

        /// <summary>
        /// The message manager used to communicate results
        /// </summary>
        private AIMessageManager aimm;

        /// <summary>
        /// A copy of the game to work with for the search
        /// </summary>
        private Game gameCopy = null;

        /// <summary>
        /// The game in the true state provided before any operations act on it
        /// </summary>
        private Game gameOriginal;

        /// <summary>
        /// Flag for whether to tell the GUI about each move it makes (those
        /// above the first level)
        /// </summary>
        public bool display = false;

        /// <summary>
        /// Flag for more debugging output and code
        /// </summary>
        public bool debugMode = false;

        /// <summary>
        /// Flag for tons of debugging output
        /// </summary>
        public bool superDebug = false;

        private bool fullSearch;

        /// <summary>
        /// If 'true', then the routine that calls GetAppropriateActions will gather values for variant moves
        /// </summary>
        public bool variantStyle = false;

        /// <summary>
        /// The player for whom the AI is calculating the optimal action
        /// </summary>
        private Guid thinkingPlayer;

        /// <summary>
        /// The index of thinkingPlayer in the PlayerGuidsSorted list of players
        /// </summary>
        private int thinkingIndex;

        /// <summary>
        /// The time at which the search started
        /// </summary>
        private DateTime timeStart;

        /// <summary>
        /// The time at which the search must have finished
        /// </summary>
        private DateTime timeEnd;
        /// <summary>
        /// Deadline after which TreeSearch starts no further deepening iteration. It is placed at
        /// thresholdFraction of the budget, so a 6-second budget puts it 3.6 seconds after the
        /// start. In node mode beyondThreshold compares against 0.6 × nodesToThink instead, e.g.
        /// 12000 of 20000 nodes.
        /// </summary>
        private DateTime thresholdTime;
        private double thresholdFraction = 0.6;

        /// <summary>
        /// Seconds the AI is allowed to evaluate a move
        /// </summary>
        private double secondsThinkingTime;

        /// <summary>
        /// Whether the AI uses seconds or nodes to decide its thinking time
        /// </summary>
        private bool useTime;

        /// <summary>
        /// Set to true if the AI is using evolution to develop its parameters
        /// </summary>
        private bool training;

        /// <summary>
        /// Set to true if the next move should be a EndTurn move, since the current player won't start a new turn
        /// </summary>
        private bool continuationTurn;

        /// <summary>
        /// If this isn't reached, stop searching after a completed iteration
        /// </summary>
        public int nodesToThink;

        /// <summary>
        /// Bounds of the alpha-beta search window
        /// </summary>
        private int alpha;
        /// <summary>
        /// Both window bounds, like thinkingPlayerScore, are fields shared by every recursion
        /// level. A child search overwrites them, so SearchThroughMoves saves them before each move
        /// and restores them afterwards. switchAlphaBeta swaps and negates them while an opponent's
        /// move is judged. Children report their result only through thinkingPlayerScore, never
        /// through a return value.
        /// </summary>
        private int beta;

        /// <summary>
        /// Score of a move from the thinkingPlayer's perspective (e.g. both thinkingPlayer maximizing or minimizing)
        /// </summary>
        private int thinkingPlayerScore;

        /// <summary>
        /// The depth in the search. Starts at zero and increments for each subordinate move analyzed
        /// </summary>
        private int currDepth;

        /// <summary>
        /// The number of layers of moves to look ahead for completeness, not accuracy (looking only at player turns;
        /// multiple moves in a turn counts not as depth, but as width)
        /// </summary>
        private int depthLeft;

        /// <summary>
        /// If time runs out, finish everything much faster and return the best move found so far
        /// </summary>
        private bool timeDone;

        /// <summary>
        /// A counter to approximate time that thinking takes
        /// </summary>
        private int nodeCount;

        /// <summary>
        /// Depth of the deepest completed iteration of the search
        /// </summary>
        private int deepest;

        /// <summary>
        /// The best move predicted by the search
        /// </summary>
        private AIActionHolder[] bestMoveChain;

        /// <summary>
        /// The most recent iteration before the one completed in the present (used when the time runs out and a new iteration is only partially complete)
        /// </summary>
        private AIActionHolder[] priorMoveChain;

        /// <summary>
        /// Moves that have the cuttof of the search, as end of possible moves under alpha-beta or ultra-good moves,
        /// are "killers" that are tried first in subsequent iterations
        /// </summary>
        private AIActionHolder[,] killerMove = new AIActionHolder[2, 140];

        /// <summary>
        /// The number of times a player has executed a particular killer move
        /// </summary>
        private int[,] killerCounter = new int[2, 140];

        /// <summary>
        /// A hash table to avoid re-calculating positions
        /// </summary>
        private Hash hash;

        /// <summary>
        /// A suggested move generated in a previous iteration of sophistication
        /// </summary>
        private AIActionHolder sortSuggMove;

        /// <summary>
        /// A move thought good in an earlier iteration
        /// </summary>
        private AIActionHolder sortPVMove;

        public List<double[]> treeStrapVariables;

        /// <summary>
        /// TreeStrap appends the static evaluation taken before each training search that began a
        /// player turn.
        /// </summary>
        public List<int> treeStrapCurrentScores;

        public List<List<double>> gameStatistics;

        /// <summary>
        /// Wrap-around neighbours of die numbers 0–5: nextHigherNumber[5] is 0 and
        /// nextLowerNumber[0] is 5. So when a placement knowledge lets a die use adjacent numbers,
        /// a die on number 5 also counts for 4 and 0.
        /// </summary>
        private int[] nextHigherNumber = { 1, 2, 3, 4, 5, 0 };
        private int[] nextLowerNumber = { 5, 0, 1, 2, 3, 4 };

        /// <summary>
        /// Some static data for tuning the AI, varying over how early the game is
        /// </summary>
        public static readonly int NUM_PERSONALITIES = 20;

        /// <summary>
        /// Rows are personalities and columns follow AI_PARAMETER; loadParameters fills all
        /// NUM_PERSONALITIES rows. The table is static, so every instance shares it and
        /// constructing any instance rewrites it. TreeSearch also overwrites the phase-4 mine
        /// weight of the active row with 100 before each search.
        /// </summary>
        public static double[][] aiParameters = new double[NUM_PERSONALITIES][];

        public static double[] scaleFact = new double[]{9e99 /* no AiParameters[0] */, 1, 1, 1, 1, //5
            1, 1, 3, 2, 1, //10
            1, 1, 1, 1, 1, //15
            12, 1, 2, 9e99, 1, //20
            1, 1, 1, 1, 1, //25
            1, 2, 2, 1, 2, //30
            1, 2, 1, 1, 2, //35
            2, 2, 2, 2, 22, //40
            9, 1, 1, 6, 6, //45
            3.2, 3.2, 3.2, 3.2, 12, //50
            3.2, 1, 3.2, 12, 12, //55
            12, 12, 3.2, 3.2, 3.2, //60
            3.2, 3.2, 3.2, 3.2, 1, //65
            12, 1, 9e99, 1, 9e99, //70
            1}; //71

        /// <summary>
        /// Column indices into each aiParameters row. PlayerParameters returns a vector indexed the
        /// same way, so the enum, the loaded data file and the feature vector must keep the same
        /// order. Inserting or reordering a member shifts every weight read from the file.
        /// </summary>
        public enum AI_PARAMETER
        {
            BONUS_PROGRESS, //changes
            SIZE_1_IN_1,    //changes
            SIZE_2_IN_1,    //changes
            SIZE_1_IN_2,    //changes
            SIZE_2_IN_2,    //changes
            MISSING_IN_1,
            MISSING_DIST,
            H_FREE_DIE,
            ANY_FREE_DIE,
            HOLDING_DIST_1,
            HOLDING_DIST_ADDL,
            H_EMPTY,
            H_FULL,
            H_CASTLE,
            H_SHIP,
            H_ANIMAL_TURNS, //changes
            H_WAREHOUSE_INT,
            H_WAREHOUSE_GOODS,
            H_WAREHOUSE_MAX_GOODS,
            H_WORKSHOP,
            H_CHURCH,
            H_MARKET,
            H_CITY_HALL,
            H_BOARDING_KNOW,
            H_TOWER,
            PLAY_ORDER_STACK,
            PLAY_ORDER_SPACE,
            SILVER_NORMAL,
            TWO_SILVER_NORMAL,
            SILVER_END,
            TWO_SILVER_END,
            WORKER,
            NO_WORKER,
            ONE_WORKER,
            MINE_PHASE_A,
            /// <summary>
            /// The explicit 39 leaves values 35–38 without names. MINE_PHASE_A (34) plus a phase
            /// index addresses a run of consecutive per-phase mine weights inside that gap: phase 0
            /// uses 34 and phase 4 uses 38.
            /// </summary>
            GOODS_BASE = 39,
            ONE_GOOD_BASE,
            K_DUP_MIN_VAL,
            K_DUP_BASE,
            K_DUP_OFFSET,
            K_WORKER_MINE,
            K_TWO_SILVER_SALE,
            K_WORKER_SALE,
            K_TWO_GOODS_SHIP_INT,
            K_TWO_GOODS_SHIP_SLOPE_PLAYERS,
            K_BUY_CENTER,
            K_1PT_ANIMAL,
            K_WORKER_PLUS2_WORK,
            K_WORKER_PLUS2_TURNS,
            K_BLUE_GREEN,
            K_YELLOW_GRAY,
            K_BEIGE,
            K_TAKE_PLUS1,
            K_SILVER_PER_WORKER,
            K_4_WORKERS,
            K_3PT_GOOD_TYPE,
            K_4PT_BUILDING,
            K_4PT_BUILD_DUPLICATE,
            K_4PT_ANIMAL_TYPE,
            K_1PT_GOOD,
            K_2PT_BONUS_MAX,
            K_2P_BONUS_TURNS,
            GENERAL_HOLDING_DISCOUNT,
            ANIMAL_H_DISCOUNT,
            MULTIPLE_REGIONS,
            ALT_COMP_WEIGHT,
            WORKER_PENALTY,
            /// <summary>
            /// Equals 71, the number of values read per personality row. In PlayerParameters this
            /// index is one extra slot that gathers plain points not tied to any weight, so that
            /// vector has 72 entries.
            /// </summary>
            NUM_AI_PARAMETERS
        }

        /// <summary>
        /// Per-color slope of the logistic completion-bonus estimate in EvaluatePlayer, indexed by
        /// the FieldColor value of the color.
        /// </summary>
        private static double[] bonusScalarByColor = { 1.685811669, 1.764912815, 1.713935568, 3.248394229, 1.756008800, 2.832076128 };

        /// <summary>
        /// Chosen at construction. It decides the personality row, whether the budget is counted in
        /// seconds or in nodes, and whether more than one deepening iteration may run.
        /// </summary>
        public enum DIFFICULTY_LEVEL
        {
            Easy,
            Medium,
            Hard
        }

        /// <summary>
        /// TreeSearch reads this only to let Hard run more than one deepening iteration.
        /// </summary>
        private DIFFICULTY_LEVEL difficultyLevel;        

        /// <summary>
        /// Knowledge id tested by AnimalHoldingValue; KnowledgeName labels this id "4p/animalType".
        /// </summary>
        private const int ANIMALKNOW = 24;

        /// <summary>
        /// Added to the thinking player's own evaluation in EvaluateGame. SearchThroughMoves raises
        /// it by WORKER_PENALTY around a TakeWorker by the thinking player, and lowers it around an
        /// opponent's TakeWorker. The change is removed once the child search returns, so the value
        /// is nonzero only inside such subtrees. The root sets it to 0 before each search.
        /// </summary>
        private int workerPenalty;

        /// <summary>
        /// Row of aiParameters read by every weighted term: 19 for Easy and 0 otherwise.
        /// PlayerParameters switches it to 0 for its own run and puts it back before each return.
        /// </summary>
        public int aiPersonality;

        /// <summary>
        /// Indexed [turns used 0–24][color 0–5][region size − 1, 0–7][category 0–12].
        /// loadRegionStats fills it from the second half of the region data.
        /// </summary>
        public static int[][][][] roundColorSizeStateCount = new int[25][][][];

        /// <summary>
        /// Same shape as roundColorSizeStateCount, filled from the first half of the region data.
        /// EvaluatePlayer turns an entry v into 100·(v + 100)/(v + 25) for each unfinished region.
        /// </summary>
        public static int[][][][] roundColorSizeStateValue = new int[25][][][];

        /// <summary>
        /// Each entry is {region key, absolute round 0–24, openings or 7 + growth distance}. One
        /// entry is appended for every unfinished region of the player whenever the chosen move is
        /// EndTurn.
        /// </summary>
        public List<int[]> regionStatisticsByRound;

        /// <summary>
        /// Passed to move generation and updated with every move played, both on the real game and
        /// during the search. SearchThroughMoves snapshots it before each move and restores it with
        /// ValueCopy after the undo, so sibling moves see the same limits.
        /// </summary>
        private ActionLimiter limiter;

        /// <summary>
        /// Counters reset at each root search. reducedFail counts results that beat the bound and
        /// triggered a full-window re-search; reducedRecover counts re-searches that then no longer
        /// beat it.
        /// </summary>
        private int reducedTimes;
        private int reducedFail;
        private int reducedRecover;

        /// <summary>
        /// Create an AI of set difficulty level. 
        /// </summary>
        /// <param name="level">The sophistication of AI</param>
        public TreeSearchAI(bool evolving, DIFFICULTY_LEVEL level)
        {
            // When evolving, both data sets are read from files on disk instead of resources
            // embedded in the assembly. The loaders therefore receive loadFromEmbedded =
            // !evolving.
            string paramPath = "garvoVo.Logic.BVB.AI.aiParams.csv";
            if (evolving) paramPath = @"C:\repos\GameRepo\Logic\Games\garvoVo.Logic.BVB\AI\aiParams.csv";
                
            // Fills the static aiParameters table, so building any instance replaces the weights
            // that every existing instance reads.
            loadParameters(paramPath, !evolving);
            training = evolving;

            this.difficultyLevel = level;            

            // Easy and Medium stop after 20000 nodes and differ only in personality (19 versus 0);
            // Hard runs on a 6-second clock. The budget field of the mode not chosen keeps its
            // default of 0. The zero-budget test in TreeSearch only looks at the field of the
            // active mode.
            switch (level)
            {
                case DIFFICULTY_LEVEL.Easy:
                    useTime = false;
                    aiPersonality = 19;
                    nodesToThink = 20000;
                    break;

                case DIFFICULTY_LEVEL.Medium:
                    useTime = false;
                    nodesToThink = 20000;
                    aiPersonality = 0;
                    break;

                case DIFFICULTY_LEVEL.Hard:
                    useTime = true;
                    secondsThinkingTime = 6;
                    aiPersonality = 0;
                    break;

                default:
                    // Reached only for a DIFFICULTY_LEVEL value outside the three named members.
                    throw new Exception("Unknown difficulty");
            }

            // Created once per instance and never reassigned in this class, so transposition
            // entries carry over from one TreeSearch call to the next.
            hash = new Hash();

            treeStrapVariables = new List<double[]>();

            treeStrapCurrentScores = new List<int>();

            gameStatistics = new List<List<double>>();

            // TreeSearch replaces this limiter with a fresh one when the zero-budget path finds
            // Resign as the best move.
            limiter = new ActionLimiter();

            regionStatisticsByRound = new List<int[]>();

            string regionPath = "garvoVo.Logic.BVB.AI.regionStats.csv";
            if (evolving) regionPath = @"C:\repos\GameRepo\Logic\Games\garvoVo.Logic.BVB\AI\regionStats.csv";

            // Fills both static region-statistics tables; 31200 integers are needed.
            loadRegionStats(regionPath, !evolving);
        }

        public static void loadParameters(string path, bool loadFromEmbedded)
        {
            // Reads every comma-separated number of every line into one flat list, then deals them
            // row by row into NUM_PERSONALITIES rows of NUM_AI_PARAMETERS values. That takes 20 ×
            // 71 = 1420 numbers: fewer makes list[z++] throw ArgumentOutOfRangeException, and any
            // extra are ignored. A blank line or malformed entry makes Parse throw
            // FormatException. Parsing follows the current culture's decimal separator.
            List<double> list = new List<double>();     

            if (loadFromEmbedded)
            {
                // The embedded resource is looked up in the assembly that defines IBVBAI.
                Assembly assembly = typeof(IBVBAI).Assembly;
                foreach (String s in EmbeddedRessourceReader.ReadAllLinesFromEmbeddedRessource(path, assembly))
                {
                    foreach (String ent in s.Split(','))
                    {
                        list.Add(double.Parse(ent));
                    }
                }
            }
            else
            {
                foreach (String s in File.ReadAllLines(path))
                {
                    foreach (String ent in s.Split(','))
                    {
                        list.Add(float.Parse(ent));
                    }
                }
            }

            // Row-major fill: entry z = i·71 + k, so personality 1, column 0 is the 72nd number
            // read (z = 71).
            int z = 0;
            for (int i = 0; i < NUM_PERSONALITIES; i++)
            {
                aiParameters[i] = new double[(int)AI_PARAMETER.NUM_AI_PARAMETERS];
                for (int k = 0; k < (int)AI_PARAMETER.NUM_AI_PARAMETERS; k++)
                {
                    aiParameters[i][k] = list[z++];
                }
            }
        }

        public void saveParameters(string path)
        {
            // Writes one line per personality, with values comma-separated, in the layout
            // loadParameters reads back. String.Format uses the current culture, so saving and
            // loading need the same decimal separator.
            StringBuilder b = new StringBuilder();
            
            for (int i = 0; i < NUM_PERSONALITIES; i++)
            {
                for (int k = 0; k < (int)AI_PARAMETER.NUM_AI_PARAMETERS; k++)             
                    b.Append(String.Format("{0},", aiParameters[i][k]));                
                
                // Drops the comma appended after the last value of the row, so the reader sees no
                // empty trailing entry.
                b.Remove(b.Length - 1, 1);
                b.Append("\n");
            }
            File.WriteAllText(path, b.ToString());
        }

        private static void loadRegionStats(string path, bool loadFromEmbedded)
        {
            // Same flat parsing as loadParameters, but into integers. The first 25·6·8·13 = 15600
            // values fill roundColorSizeStateValue and the next 15600 fill
            // roundColorSizeStateCount, with the last index varying fastest. Fewer than 31200
            // values make list[z++] throw.
            List<int> list = new List<int>();

            if (loadFromEmbedded)
            {
                Assembly assembly = typeof(IBVBAI).Assembly;
                foreach (String s in EmbeddedRessourceReader.ReadAllLinesFromEmbeddedRessource(path, assembly))
                {
                    foreach (String ent in s.Split(','))
                    {
                        list.Add(int.Parse(ent));
                    }
                }
            }
            else
            {
                foreach (String s in File.ReadAllLines(path))
                {
                    foreach (String ent in s.Split(','))
                    {
                        list.Add(int.Parse(ent));
                    }
                }
            }
            int z = 0;
            for (int i = 0; i < 25; i++)
            {
                roundColorSizeStateValue[i] = new int[6][][];
                for (int j = 0; j < 6; j++)
                {
                    roundColorSizeStateValue[i][j] = new int[8][];
                    for (int k = 0; k < 8; k++)
                    {
                        roundColorSizeStateValue[i][j][k] = new int[13];
                        for (int l = 0; l < 13; l++)
                        {
                            roundColorSizeStateValue[i][j][k][l] = list[z++];
                        }
                    }
                }
            }
            // z is not reset, so the count table starts right after the 15600th value.
            for (int i = 0; i < 25; i++)
            {
                roundColorSizeStateCount[i] = new int[6][][];
                for (int j = 0; j < 6; j++)
                {
                    roundColorSizeStateCount[i][j] = new int[8][];
                    for (int k = 0; k < 8; k++)
                    {
                        roundColorSizeStateCount[i][j][k] = new int[13];
                        for (int l = 0; l < 13; l++)
                        {
                            roundColorSizeStateCount[i][j][k][l] = list[z++];
                        }
                    }
                }
            }
        }

        /************************** AI interface ***************************
         * Each of the following routines determines what the AI does for a particular 
         * kind of action, given the current game state. 
         ********************************************************************/

        /// <summary>
        /// Does the appropriate action when no other actions are appropriate and the round needs to advance
        /// at the end of the turn
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        public void DoCastleBonusAction(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            // The −1 arguments, null colors and false flag mark stage inputs that this stage does
            // not use; TreeSearch forwards them unchanged to move generation.
            TreeSearch(game, messageManager, playerId, STAGE.CastleBonus, -1, -1, -1, null, false, -1);
        }

        /// <summary>
        /// Does the appropriate action when the player needs to choose a map and place its castle
        /// at the beginning of the game
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        public void DoChooseMapPlaceCastle(Game game, IBVBMessageManager messageManager, Guid playerId, int optionalboardid)
        {
            // optionalboardid travels in the optionalBoardId slot used for the map choice; the
            // other stage inputs are unused markers.
            TreeSearch(game, messageManager, playerId, STAGE.InitialCastle, -1, -1, optionalboardid, null, false, -1);
        }

        public void DoEndTurn(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            TreeSearch(game, messageManager, playerId, STAGE.EndTurn, -1, -1, -1, null, false, -1);
        }

        /// <summary>
        /// Does the appropriate action when the player can/must put tiles freely on his board
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        public void DoPlaceTileFreely(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            TreeSearch(game, messageManager, playerId, STAGE.PlaceFreely, -1, -1, -1, null, false, -1);
        }

        /// <summary>
        /// Does the main action for the player during his turn
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        public void DoPlayerTurn(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            TreeSearch(game, messageManager, playerId, STAGE.PlayerTurn, -1, -1, -1, null, false, -1);
        }

        /// <summary>
        /// Does the appropriate action when the player has just sold goods and must
        /// ignore some of the remaining goods he didn't sell
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        public void DoSelectGoodsToIgnore(Game game, IBVBMessageManager messageManager, Guid playerId, int depotIndex, int amountToIgnore)
        {            
            // depotIndex and amountToIgnore go into the matching TreeSearch slots and are handed
            // to move generation for the ignore-goods stage.
            TreeSearch(game, messageManager, playerId, STAGE.IgnoreGoods, depotIndex, amountToIgnore, -1, null, false, -1);
        }

        /// <summary>
        /// Does the appropriate action
        /// when the player can/must sell goods to the center for silver
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        public void DoSellGoodsFreely(Game game, IBVBMessageManager messageManager, Guid playerId)
        {
            TreeSearch(game, messageManager, playerId, STAGE.SellFreely, -1, -1, -1, null, false, -1);
        }

        /// <summary>
        /// Does the appropriate action when the player claims a tile from the takeTile pile, or the supply
        /// depot (manually), or the central depot (via purchase)
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        /// <param name="limited"></param>
        /// <param name="previousdepot">Where the takegoods action claimedGoods of the appropriate amount one depot earlier,
        /// relative to the start of the goodSalesTrack</param>
        public void DoTakeGoods(Game game, IBVBMessageManager messageManager, Guid playerId, bool limited, int previousdepot)
        {
            // previousdepot reuses the depotIndex slot, and limited is forwarded unchanged.
            TreeSearch(game, messageManager, playerId, STAGE.TakeGoods, previousdepot, -1, -1, null, limited, -1);
        }

        /// <summary>
        /// Does the appropriate action when the player can/must takeTile tiles freely from the common supply
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        /// <param name="allowedColors"></param>
        public void DoTakeTileFreely(Game game, IBVBMessageManager messageManager, Guid playerId, List<FieldColor> allowedColors)
        {
            // allowedColors restricts which tile colors move generation may offer.
            TreeSearch(game, messageManager, playerId, STAGE.TakeFreely, -1, -1, -1, allowedColors, false, -1);
        }

        /// <summary>
        /// Does the appropriate action for an effect in which the workers are thrown
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        /// <param name="dieamount"></param>
        public void DoThrowDice(Game game, IBVBMessageManager messageManager, Guid playerId, int dieamount)
        {
            // Inside a search the game is a copy, and the throw is searched like any other choice.
            // On the real game no search runs: one outcome is drawn uniformly from all possible
            // throws, using the game's own random generator.
            if (game.Copy)
            {
                TreeSearch(game, messageManager, playerId, STAGE.ThrowDice, -1, -1, -1, null, false, dieamount);
            }
            else
            {
                List<AIActionHolder> throwActions = BaseBVBAI.GetAllThrowDiceActions(playerId, dieamount, game);
                BaseBVBAI.CallActualAction(playerId, throwActions[game.RandGenerator.Next(throwActions.Count)], messageManager);
            }
        }

        /// <summary>
        /// Score a game state from the perspective of the thinkingPlayer
        /// </summary>
        /// <returns></returns>
        private int EvaluateGame()
        {
            // Scores the copy for the thinking player: its own EvaluatePlayer value plus
            // workerPenalty, minus a weighted sum of the opponents, with the strongest opponent
            // weighted most. The weights sum to 1 for each supported count; e.g. opponents at 5000
            // and 3000 cost 0.7·5000 + 0.3·3000 = 4400. Each cast truncates its share toward zero.
            int score = 0;

            List<int> playerScores = new List<int>();

            // Walks seats in PlayerGuidsSorted order. thinkingIndex marks the thinking player's
            // seat, whose value is read from Players[thinkingPlayer].
            for (int i = 0; i < gameCopy.PlayerGuidsSorted.Count; i++)
            {
                if (thinkingIndex == i)
                    score = EvaluatePlayer(gameCopy, gameCopy.Players[thinkingPlayer]) + workerPenalty;
                else
                    playerScores.Add(EvaluatePlayer(gameCopy, gameCopy.Players[gameCopy.PlayerGuidsSorted[i]]));
            }

            //the greatest number of points gets the most intense negative weighting
            playerScores.Sort((int s1, int s2) => s2.CompareTo(s1));
            // One to four opponents are supported. Any other count throws, including a game whose
            // only player is the thinking one.
            switch (playerScores.Count)
            {
                case 1:
                    score -= playerScores[0];
                    break;
                case 2:
                    score -= (int)(0.7 * playerScores[0]);
                    score -= (int)(0.3 * playerScores[1]);
                    break;
                case 3:
                    score -= (int)(0.5 * playerScores[0]);
                    score -= (int)(0.3 * playerScores[1]);
                    score -= (int)(0.2 * playerScores[2]);
                    break;
                case 4:
                    score -= (int)(0.4 * playerScores[0]);
                    score -= (int)(0.3 * playerScores[1]);
                    score -= (int)(0.2 * playerScores[2]);
                    score -= (int)(0.1 * playerScores[3]);
                    break;
                default:
                    throw new Exception("Wrong number of opponents");
            }

            // Clamps to ±WIN, so leaf values stay inside the ±INF window and fit in the short
            // values stored in the hash table.
            if (score > WIN || score < -WIN)
                score = Math.Max(-WIN, Math.Min(WIN, score));

            return score;
        }

        /// <summary>
        /// Score a position from the perspective of a player, without regard to other players
        /// </summary>
        /// <param name="game"></param>
        /// <param name="player"></param>
        /// <returns></returns>
        private int EvaluatePlayer(Game game, Player player)
        {
            // Estimates one player's standing in hundredths of a point. It starts from current
            // points × 100 and adds terms for missing colors, region completion chances, held
            // tiles, completion bonuses, ship-track order, silverlings, workers, mines, goods and
            // knowledge, each weighted by the aiPersonality row. Most terms fade as turnsLeft
            // falls, and with no turns left only leftover resources are converted.
            int numPlayers = game.PlayerGuidsSorted.Count;
            // Every player without a map gets the same constant, e.g. 20000 with three players.
            // Because opponent weights in EvaluateGame sum to 1, a position where nobody has a map
            // scores only workerPenalty.
            if (player.Map == null)
                return 15500 + (1500 * numPlayers);
            //at least a castle tile, and holding at least one color each round
            double score = 100 * player.Score;
            //Had 25; 24 to sqrt gives 5 now
            int turnsLeft = 25 - (5 * game.CurrentPhaseIndex) - game.CurrentRoundIndex;
            //add one for the moment the one die taken at the start of turn is in a players holding, but hasn't been placed yet
            int fullTurnsLeft = 5 - game.CurrentRoundIndex;
            if (game.CurrentPhaseIndex < 0)
            {
                turnsLeft = 25;
                fullTurnsLeft = 5;
            }
            if (player.HasAvailableDice())
            {
                turnsLeft++;
                fullTurnsLeft++;
            }

            // With no turns left, leftovers are converted to plain points: each silverling 1, each
            // worker ½ and each mine 1. Knowledge 2 ("worker/mine" in KnowledgeName) adds another
            // ½ per mine.
            if (turnsLeft == 0)
            {
                score += player.Silverlings * 100 + player.Workers * 50 +
                    player.MineFields.Count * 100;
                if (player.CollectedKnowledge.Contains(2))
                    score += player.MineFields.Count * 50;

                return (int)score;
            }

            // The square root damps terms that would otherwise grow linearly with the remaining
            // turns: 25 turns give 5, 9 give 3.
            double sqrtTurns = Math.Sqrt(turnsLeft);

            // Number of filled river fields; this count is used as the player's spot on ShipTrack.
            int fullWatersCount = BB7x7.bitcount(player.Map.FieldColorBitBoards[(int)FieldColor.River] & player.Map.FilledFields);
            int biggestUnfilledCity = 0;
            // Also set when a duplicate-building knowledge tile is still in storage, so city
            // planning already assumes it.
            bool hasDuplicateKnowledge = player.CollectedKnowledge.Contains(Knowledge.CanPlaceSameBuidlingsNextToEachOther);
            for (int i = 0; i < 3; i++)
            {
                if (player.TileIDsStorage[i] >= 0)
                {
                    if (game.AllTiles[player.TileIDsStorage[i]].KnowledgeType == Knowledge.CanPlaceSameBuidlingsNextToEachOther)
                        hasDuplicateKnowledge = true;
                }
            }

            //Hexes away from currently reachable field by color (and white shows net 0)
            double[] targetEase = new double[6];

            //Bitboards to indicate hexes with open distance equal to the distance index
            ulong[] distanceFromReachable = new ulong[6];
            // distanceFromReachable[k] holds every field reachable now or within k rounds of
            // growing into empty neighbours. Each level includes the previous ones, so the first k
            // with a hit gives the distance to a target.
            distanceFromReachable[0] = player.Map.ReachableFieldBB.bb;
            for (int i = 1; i < 6; i++)
                distanceFromReachable[i] = BB7x7.NeighboringEmpty(new BB7x7(distanceFromReachable[i - 1])) | distanceFromReachable[i - 1];

            //count the number of each color being held; will be used when enumerating to check for duplicates
            int[] tilesInHolding = new int[6];
            // Storage has three slots, and −1 marks an empty one.
            for (int i = 0; i < 3; i++)
                if (player.TileIDsStorage[i] != -1)
                    tilesInHolding[(int)game.AllTiles[player.TileIDsStorage[i]].Color]++;

            //how many hexes are unfilled on average by color; used to cap the benefit of holding two-good ship spaces
            int[] unoccupiedByColor = { 99, 99, 99, 99, 99, 99 };

            //number of die numbers per color that can be placed on reachable spaces this turn
            int[] freePlacementByColor = new int[6];

            //How many open spaces in the player's own map; used to compare against others and subtract from unoccupiedByColor
            int[] unoccupiedByColorSelf = new int[6];

            //cache whether the player is completely missing any tile needed by final turn; used to
            //disallow leaf region count-based multiplier benefit for holding color, if completion bonuses are enabled
            //will also boost bonuses slightly
            bool[] hasNeededTiles = new bool[6];
            //cache whether a region of a certain color only has one space left among all players
            bool[] leafOnly = new bool[6];
            // One pass per color index 0–5. It gathers opponents' openness, free die numbers and
            // the missing-space penalty for that color.
            for (int j = 0; j < 6; j++)
            {
                if (game.CurrentPhaseIndex == 4) // Final turn
                {
                    unoccupiedByColor[j] = 0;
                    foreach (TileDepot depot in game.TileDepots)
                        foreach (int index in depot.TileIDs)
                            if (index > -1 && game.AllTiles[index].Color == (FieldColor)j)
                                unoccupiedByColor[j]++;
                    foreach (int index in game.CentralDepot.TileIDs)
                        if (index > -1 && game.AllTiles[index].Color == (FieldColor)j)
                            unoccupiedByColor[j]++;
                    foreach (int index in player.TileIDsStorage)
                        if (index > -1 && game.AllTiles[index].Color == (FieldColor)j)
                            unoccupiedByColor[j]++;
                }

                // Tracks the two smallest open counts of this color over all players, including
                // the evaluated one. For example, counts 3, 5 and 8 give 3 and 5, so targetEase
                // becomes 4. With a single player the second stays 99.
                int minColorOpen = 99, secondMinColorOpen = 99;
                foreach (Player opponent in game.Players.Values)
                {
                    int opponentOccupancy = 0;
                    // A player without a map is assumed to have a fixed number of open fields of
                    // each color.
                    if (opponent.Map == null)
                    {
                        switch ((FieldColor)j)
                        {
                            case FieldColor.Pasture: opponentOccupancy = 6; break;
                            case FieldColor.River: opponentOccupancy = 6; break;
                            case FieldColor.City: opponentOccupancy = 12; break;
                            case FieldColor.Castle: opponentOccupancy = 3; break;
                            case FieldColor.Mountain: opponentOccupancy = 3; break;
                            default: opponentOccupancy = 6; break;
                        }
                    }
                    else
                        opponentOccupancy = BB7x7.bitcount(opponent.Map.FieldColorBitBoards[j] & ~opponent.Map.FilledFields);

                    // leafOnly marks a color for which some other player has exactly one open
                    // field left.
                    if (player.Id == opponent.Id) unoccupiedByColorSelf[j] = opponentOccupancy;
                    else if (opponentOccupancy == 1) leafOnly[j] = true;
                    if (opponentOccupancy < minColorOpen)
                    {
                        secondMinColorOpen = minColorOpen;
                        minColorOpen = opponentOccupancy;
                    }
                    else if (opponentOccupancy < secondMinColorOpen)
                    {
                        secondMinColorOpen = opponentOccupancy;
                    }
                }
                targetEase[j] = 0.5 * (minColorOpen + secondMinColorOpen);

                //Calculate which spaces of a color may be filled this turn, without a knowledge requirement
                bool hasColorKnowledge = false;
                // Knowledge ids group the colors as follows: 11 covers Castle, Mountain and
                // Knowledge fields, 9 covers City, and 10 covers Pasture and River. j only takes
                // these six values; any other color throws.
                switch ((FieldColor)j)
                {
                    case FieldColor.Castle:
                    case FieldColor.Mountain:
                    case FieldColor.Knowledge:
                        hasColorKnowledge = player.CollectedKnowledge.Contains(11); break;
                    case FieldColor.City:
                        hasColorKnowledge = player.CollectedKnowledge.Contains(9); break;
                    case FieldColor.Pasture:
                    case FieldColor.River:
                        hasColorKnowledge = player.CollectedKnowledge.Contains(10); break;
                    default: throw new Exception("Unknown color");
                }
                // A die number counts when some reachable field of this color carries it; with the
                // color's knowledge the two wrapping neighbours count too. For example, a
                // reachable city on number 3 with knowledge 9 marks 2, 3 and 4, so
                // freePlacementByColor for City is 3.
                bool[] willPlace = new bool[6];
                for (int dice = 0; dice < 6; dice++)
                {
                    if (!willPlace[dice] && (player.Map.FieldColorBitBoards[j].bb
                            & player.Map.DieNumberBitBoards[dice].bb
                            & player.Map.ReachableFieldBB.bb) != 0)
                    {//reachable and matching a number
                        willPlace[dice] = true;
                        if (hasColorKnowledge)
                        {//adjacent numbers also work
                            willPlace[nextHigherNumber[dice]] = willPlace[nextLowerNumber[dice]] = true;
                        }
                    }
                }
                for (int dice = 0; dice < 6; dice++)
                {
                    if (willPlace[dice])
                    {
                        freePlacementByColor[j]++;
                        // hasNeededTiles is indexed by die number, not by color. An entry becomes
                        // true once a held tile of any color can be placed with that number this
                        // turn, and each true entry later adds ANY_FREE_DIE.
                        if (!hasNeededTiles[dice])
                        {
                            foreach (int index in player.TileIDsStorage)
                                if (index > -1 && game.AllTiles[index].Color == (FieldColor)j)
                                    hasNeededTiles[dice] = true;
                        }
                    }
                }
                // For colors still open on the player's map, finds the smallest growth step k that
                // reaches a field of that color. k = 0 costs nothing; k ≥ 1 costs MISSING_IN_1 +
                // (k − 1)·MISSING_DIST, so k = 3 adds MISSING_IN_1 + 2·MISSING_DIST. Nothing is
                // added if no field is reached within five steps.
                if (unoccupiedByColorSelf[j] > 0)
                    for (int k = 0; k < 6; k++)
                        if ((distanceFromReachable[k] & player.Map.FieldColorBitBoards[j].bb) > 0)
                        {//for each color, indicate the distance from the nearest tile to be placed to the nearest space
                            if (k > 0)
                            { //only an unfilled placeable color matters
                                score += aiParameters[aiPersonality][(int)AI_PARAMETER.MISSING_IN_1]
                                            + (k - 1) * aiParameters[aiPersonality][(int)AI_PARAMETER.MISSING_DIST];
                                // AddHelpfulColors marks the colors of filled fields bordering the
                                // way to this color's open fields. Each marked color the player
                                // holds a tile of takes back half of the step's weight.
                                bool[] adjacentColor = new bool[6];
                                AddHelpfulColors(player.Map.FieldColorBitBoards[j].bb & ~player.Map.FilledFields.bb,
                                                player.Map, ref adjacentColor);
                                for (int m = 0; m < 6; m++)
                                {//iterates over colors that could fill a space, and reduces the missing-space distance penalty a bit
                                    if (adjacentColor[m] && tilesInHolding[m] > 0)
                                    {
                                        if (k == 1)
                                        {
                                            score -= 0.5 * aiParameters[aiPersonality][(int)AI_PARAMETER.MISSING_IN_1];
                                        }
                                        else
                                        {
                                            score -= 0.5 * aiParameters[aiPersonality][(int)AI_PARAMETER.MISSING_DIST];
                                        }
                                    }
                                }
                            }
                            // Only the nearest distance is scored for each color.
                            break;
                        }
            }

            //count the number of unfilled cities by the card types in them, and for incomplete city regions count holding
            //opportunity, and region set multiplier
            int[] sizeCount = new int[8]; //special buildings are at indices 0-7
            // sizeCount[b] counts unfinished city regions that could still take building type b;
            // with the duplicate knowledge, every open city field counts instead. For example, a
            // size-3 city holding one Church adds 1 to every type except Church without the
            // knowledge, and 2 to every type with it.
            foreach (Region region in player.Map.Regions.Values)
            {
                if (region.Color == FieldColor.City && region.NumberCompleted < region.RegionSize)
                    for (int i = 0; i < 8; i++) //special buildings by index
                        if (hasDuplicateKnowledge)
                            sizeCount[i] += region.RegionSize - region.NumberCompleted;
                        else
                        {
                            bool buildingAbsent = true;
                            foreach (int fieldId in region.FieldIds)
                            {
                                if (player.Map.Fields[fieldId].TileId > -1
                                    && (int)game.AllTiles[player.Map.Fields[fieldId].TileId].BuildingType == i)
                                {
                                    buildingAbsent = false;
                                    break;
                                }
                            }
                            if (buildingAbsent) sizeCount[i]++;
                        }
            }

            // valuePerColorSize[color][k] sums the open fields of unfinished regions whose nearest
            // field is k growth steps away. StorageTileValue later claims one unit per held tile,
            // so two tiles of one color cannot count the same opening.
            int[][] valuePerColorSize = new int[6][];
            for (int i = 0; i < 6; i++)
                valuePerColorSize[i] = new int[6];
            bool[] multipleRegion = new bool[6];
            foreach (Region region in player.Map.Regions.Values)
            {
                int regionOpenings = region.RegionSize - region.NumberCompleted;
                if (regionOpenings == 0)
                {
                    continue;
                }

                if (region.Color == FieldColor.City && region.RegionSize > biggestUnfilledCity)
                    biggestUnfilledCity = region.RegionSize;

                // Each further started-but-unfinished region of a color, after the first, earns
                // MULTIPLE_REGIONS.
                if (region.NumberCompleted > 0)
                {
                    if (multipleRegion[(int)region.Color])
                    {//holding bonus for multiple regions of the same color being set
                        score += aiParameters[aiPersonality][(int)AI_PARAMETER.MULTIPLE_REGIONS];
                    }
                    multipleRegion[(int)region.Color] = true;
                }

                // Column of the region-statistics table. A started region uses openings − 1, which
                // is 0–6; an untouched region uses 7 + its growth distance, which is 7–12.
                int regionValueCategory = -1;

                for (int i = 0; i < 6; i++)
                    if ((distanceFromReachable[i] & region.LocationsBitBoard.bb) > 0)
                    {//to count the size of regions within the next |i| tiles
                        valuePerColorSize[(int)region.Color][i] += regionOpenings;
                        if (region.NumberCompleted > 0)
                            regionValueCategory = regionOpenings - 1;
                        else
                            regionValueCategory = 7 + i;
                        break;
                    }
                // Equals 2 with 25 turns left and 1 with 12.5, falling toward 0, so small-region
                // bonuses weigh most early in the game.
                double fractionThroughPhase = turnsLeft / 12.5;
                //add points for completing regions of sizes 1 and 2 (or both sizes)
                //going to be a little off here, since missing-close only counts first distance
                //but I don't add region completion if missing-close doesn't count
                if ((distanceFromReachable[1] & region.LocationsBitBoard.bb) != 0)
                {
                    if (region.RegionSize == 2)
                    {
                        score += aiParameters[aiPersonality][(int)AI_PARAMETER.SIZE_2_IN_2] * fractionThroughPhase;
                        if ((player.Map.ReachableFieldBB.bb & region.LocationsBitBoard.bb) != 0)
                        {//bonus for being able to complete the region this round (double count for both set and reachable)
                            score += aiParameters[aiPersonality][(int)AI_PARAMETER.SIZE_2_IN_1] * fractionThroughPhase;
                        }
                    }
                    if (region.RegionSize == 1)
                    {
                        score += aiParameters[aiPersonality][(int)AI_PARAMETER.SIZE_1_IN_2] * fractionThroughPhase;
                        if ((player.Map.ReachableFieldBB.bb & region.LocationsBitBoard.bb) != 0)
                        {
                            score += aiParameters[aiPersonality][(int)AI_PARAMETER.SIZE_1_IN_1] * fractionThroughPhase;
                        }

                    }
                }

                //set the question of if the next coop could complete any coop(s)
                //weight later rounds and earlier distances more heavily
                int turnsUsed = 25 - turnsLeft;
                // Maps the table entry v for this turn, color, size and category to 100·(v +
                // 100)/(v + 25). v = 0 gives 400, v = 50 gives 200, v = 100 gives 160, and a large
                // v tends toward 100.
                double nCr = 100d * (roundColorSizeStateValue[turnsUsed][(int)region.Color][region.RegionSize - 1][regionValueCategory] + 100d)
                            / (roundColorSizeStateValue[turnsUsed][(int)region.Color][region.RegionSize - 1][regionValueCategory] + 25);

                double altCompWeight = aiParameters[aiPersonality][(int)AI_PARAMETER.ALT_COMP_WEIGHT];
                // Before the last turn, the value is averaged with the next turn's entry: the
                // next-turn figure is scaled by altCompWeight and the sum is divided by 1 +
                // altCompWeight. Holding a tile of the region's color looks one category lower, as
                // if one field gets filled; otherwise the same category is used.
                if (tilesInHolding[(int)region.Color] > 0 && turnsUsed < 24)
                {
                    // With one opening left, the next-turn figure is the region size score plus a
                    // knowledge estimate instead of a table entry.
                    if (regionValueCategory == 0)
                    {//The knowledge bonus is how this enters (would be zero at 24/25 turns used for 1-1)
                        // Integer division: turnsLeft 12 gives 5 − 11/5 = 3, so (5 − 3)·2 = 4 is
                        // added to REGION_SIZE_SCORE for the region's size.
                        int knowledgeRoundZero = (5 - (turnsLeft - 1) / 5); //very loose bound for worker being placed in early round
                        nCr += 100 * altCompWeight * (Controller.GameComponentController.REGION_SIZE_SCORE[region.RegionSize] + (5 - knowledgeRoundZero) * 2);
                    }
                    else
                    {
                        nCr += 100 * altCompWeight * (roundColorSizeStateValue[turnsUsed + 1][(int)region.Color][region.RegionSize - 1][regionValueCategory - 1] + 100)
                                / (roundColorSizeStateValue[turnsUsed + 1][(int)region.Color][region.RegionSize - 1][regionValueCategory - 1] + 25);
                    }
                    nCr /= 1 + altCompWeight;
                }
                else if (turnsUsed < 24)
                {
                    nCr += 100 * altCompWeight * (roundColorSizeStateValue[turnsUsed + 1][(int)region.Color][region.RegionSize - 1][regionValueCategory] + 100)
                                / (roundColorSizeStateValue[turnsUsed + 1][(int)region.Color][region.RegionSize - 1][regionValueCategory] + 25);
                    nCr /= 1 + altCompWeight;
                }

                score += nCr;
            }

            // Counts slots that hold a tile. Zero earns H_EMPTY, three earns H_FULL.
            int numOpenStorage = 0;
            int totalUnplaceable = 0;

            // Holding discount: 1 with five or more turns left, 0.4 with two.
            double genDisc = Math.Min(1d, 0.2 * turnsLeft);

            // hasTileOfColor records which colors are held before tilesInHolding is cleared.
            // StorageTileValue uses it when checking helpful colors.
            bool[] hasTileOfColor = new bool[6];
            for (int i = 0; i < 6; i++)
            {
                if (tilesInHolding[i] > 0)
                {
                    hasTileOfColor[i] = true;
                    tilesInHolding[i] = 0;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                if (player.TileIDsStorage[i] != -1)
                {
                    numOpenStorage++;
                    Tile tile = game.AllTiles[player.TileIDsStorage[i]];
                    // Each held tile is valued by StorageTileValue and scaled by genDisc.
                    // valuePerColorSize and totalUnplaceable are passed by reference, so earlier
                    // tiles use up openings, and the second and third unplaceable tiles draw the
                    // −1000 and −10000 penalties.
                    score += genDisc * StorageTileValue(game, player, tile, freePlacementByColor[(int)tile.Color],
                        turnsLeft, fullWatersCount, BB7x7.bitcount(player.Map.FieldColorBitBoards[(int)tile.Color] & ~player.Map.FilledFields) - tilesInHolding[(int)tile.Color], numPlayers,
                        sqrtTurns, biggestUnfilledCity, unoccupiedByColorSelf, hasDuplicateKnowledge, sizeCount, ref valuePerColorSize, hasTileOfColor, ref totalUnplaceable);
                }
            }

            // An empty storage is scaled by the discount like the tile values; a full one is not.
            if (numOpenStorage == 0)
                score += aiParameters[aiPersonality][(int)AI_PARAMETER.H_EMPTY] * genDisc;
            else if (numOpenStorage == 3)
                score += aiParameters[aiPersonality][(int)AI_PARAMETER.H_FULL];

            // Each die number with which a held tile can be placed this turn adds ANY_FREE_DIE.
            for (int i = 0; i < 6; i++)
            {
                if (hasNeededTiles[i])
                    score += aiParameters[aiPersonality][(int)AI_PARAMETER.ANY_FREE_DIE];
            }

            // The completion bonus of a color is estimated only when three things hold: the supply
            // can fill the player's open fields, at most one bonus of that color has been taken in
            // the game, and the player holds neither bonus of it.
            for (int i = 0; i < 6; i++)
            {
                //can bonus actually be accomplished
                if (unoccupiedByColor[i] >= unoccupiedByColorSelf[i] && game.CompletionBonuses[i].Count <= 1
                    && !player.BigBonuses.Contains((FieldColor)i) && !player.SmallBonuses.Contains((FieldColor)i))
                {
                    int avgDistSelfFraction = 4; //3/4
                    if (i == 4 || i == 0) avgDistSelfFraction = 2; //1/2 
                    else if (i == 2) avgDistSelfFraction = 1; //2/2
                    double bonusScore = 0;
                    if (i != 2)
                    { //for the fields generally without a knowledge, use the logistic function
                        // Logistic estimate: with two players, no own open fields and targetEase
                        // 0, x = −0.961, so (300 + 200)/(1 + e^−0.961) ≈ 362. Having more own open
                        // fields than the two emptiest players raises x and shrinks the estimate.
                        double logisticX = -0.961 - 0.153 * (numPlayers - 2) + bonusScalarByColor[i] *
                            (unoccupiedByColorSelf[i] - 0.891 * (targetEase[i] - unoccupiedByColorSelf[i])) / sqrtTurns;
                        bonusScore = (300 + 100 * numPlayers) / (1 + Math.Exp(logisticX));
                    }
                    else
                    { //and for empty, simple equation
                        // Color index 2 uses a linear estimate instead: each open field fewer than
                        // targetEase adds BONUS_PROGRESS (avgDistSelfFraction is 1 here), on top
                        // of 100 per player plus 150.
                        bonusScore = (targetEase[i] - unoccupiedByColorSelf[i]) * avgDistSelfFraction * aiParameters[aiPersonality][(int)AI_PARAMETER.BONUS_PROGRESS] + 100 * numPlayers + 150;
                    }
                    // The estimate drops by 100 when an opponent is one field from finishing the
                    // color, and is then clamped to 0 … 100·players + 300.
                    if (leafOnly[i])
                        bonusScore -= 100;
                    score += Math.Max(0, Math.Min(100 * numPlayers + 300, bonusScore));
                }
            }

            double turnMultiplier = 1;

            if (turnsLeft > 0)
            {
                // Ship-track order: PLAY_ORDER_STACK for each player below this one on the same
                // spot, plus PLAY_ORDER_SPACE for each player behind, weighted by the spots
                // between them (see weightedPlayersBehindMe). turnMultiplier is 1.
                score += turnMultiplier * (
                    aiParameters[aiPersonality][(int)AI_PARAMETER.PLAY_ORDER_STACK]
                        * numPlayersBelowMeOnStack(game.ShipTrack[fullWatersCount], player.Id)
                    + aiParameters[aiPersonality][(int)AI_PARAMETER.PLAY_ORDER_SPACE]
                        * weightedPlayersBehindMe(game.ShipTrack, fullWatersCount)
                    );
            }

            // Silverlings use end-game weights when fewer than three turns remain; owning two or
            // more adds the two-silver weight once.
            if (turnsLeft < 3)
                score += player.Silverlings * aiParameters[aiPersonality][(int)AI_PARAMETER.SILVER_END]
                    + (player.Silverlings > 1 ? aiParameters[aiPersonality][(int)AI_PARAMETER.TWO_SILVER_END] : 0);
            else
                score += player.Silverlings * aiParameters[aiPersonality][(int)AI_PARAMETER.SILVER_NORMAL]
                    + (player.Silverlings > 1 ? aiParameters[aiPersonality][(int)AI_PARAMETER.TWO_SILVER_NORMAL] : 0);

            // Workers count only up to two per remaining turn; having none or exactly one adds its
            // own flat weight.
            score += Math.Min(2 * turnsLeft, player.Workers) * aiParameters[aiPersonality][(int)AI_PARAMETER.WORKER];
            if (player.Workers == 0)
                score += aiParameters[aiPersonality][(int)AI_PARAMETER.NO_WORKER];
            else if (player.Workers == 1)
                score += aiParameters[aiPersonality][(int)AI_PARAMETER.ONE_WORKER];
            // Mines are weighted by the column of the current phase. TreeSearch forces the phase-4
            // column to 100 before each search.
            score += player.MineFields.Count * aiParameters[aiPersonality][(int)AI_PARAMETER.MINE_PHASE_A + game.CurrentPhaseIndex];

            bool goodsZeroCheck = false;
            int[] goodsRecentProgress = new int[6];
            //minimal adjust for first phase
            if (variantStyle)
            {
                // With variantStyle, each goods type starts at −7. It gains 10 for every unit in
                // its column of GoodsDepots, and 7, 6, 5 … for appearing in the current and later
                // RoundGoods of this phase. Without variantStyle every figure stays 0.
                for (int i = 0; i < 6; i++)
                    goodsRecentProgress[i] = -7;
                for (int j = 0; j < 6; j++)
                {
                    for (int i = 0; i < 6; i++)
                    {
                        goodsRecentProgress[j] += 10 * game.GoodsDepots[i, j];
                    }
                }
                for (int i = 0; game.CurrentRoundIndex + i < 5 && game.CurrentRoundIndex > -1; i++)
                    goodsRecentProgress[game.RoundGoods[game.CurrentRoundIndex + i]] += 7 - i;
            }
            for (int i = 0; i < 3; i++)
            {
                int goodsAmount = player.TradegoodsAmounts[i];
                if (goodsAmount > 0)
                {
                    // Each held stack is worth amount × max(100, sqrtTurns × players × base), with
                    // ONE_GOOD_BASE for a single good. For example, 3 goods, sqrtTurns 3, two
                    // players and base 20 give 3 × 120 = 360; a good never counts less than one
                    // point.
                    score += goodsAmount * Math.Max(100, sqrtTurns * numPlayers * (goodsAmount == 1 ? aiParameters[aiPersonality][(int)AI_PARAMETER.ONE_GOOD_BASE] : aiParameters[aiPersonality][(int)AI_PARAMETER.GOODS_BASE]));
                    // The variant figure for the stack's goods type is added once per stack, not
                    // per good.
                    score += goodsRecentProgress[player.TradegoodsTypes[i]];
                }
                else
                    goodsZeroCheck = true;
            }

            // Any empty goods slot adds a flat 120 once.
            if (goodsZeroCheck)
                score += 120;

            // Each knowledge the player owns adds its KnowledgeValue.
            foreach (int knowledgeType in player.CollectedKnowledge)
            {
                score += KnowledgeValue(game, player, knowledgeType, numPlayers,
                    sqrtTurns, biggestUnfilledCity, unoccupiedByColorSelf,
                    hasDuplicateKnowledge, sizeCount, turnsLeft);
            }

            // Adding 0.5 before the cast rounds non-negative scores to the nearest integer; the
            // cast itself truncates toward zero.
            return (int)(score + 0.5);
        }

        /// <summary>
        /// Collect parameters of a board for tree strapping; how much each parameter count matters is not
        /// reflected in the return value; rather, that's captured by the AIParameters array, which changes
        /// over time
        /// </summary>
        /// <param name="game"></param>
        /// <param name="player"></param>
        /// <returns></returns>
        private double[] PlayerParameters(Game game, Player player)
        {
            // Builds the training feature vector: one entry per AI_PARAMETER holding how much that
            // weight would be applied for this player, plus a last slot of plain points in whole
            // points. Choices made inside clamps and min/max use personality 0, which is set here
            // and restored before each return.
            int tempPers = aiPersonality;
            aiPersonality = 0;

            // Unlike EvaluatePlayer, a player without a map gets no fallback value here; the call
            // throws.
            if (player.Map == null)
                throw new Exception("Why called with no map?");

            // One entry per weight plus the plain-points slot at index NUM_AI_PARAMETERS.
            double[] parameters = new double[(int)TreeSearchAI.AI_PARAMETER.NUM_AI_PARAMETERS + 1];

            //at least a castle tile, and holding at least one color each round
            parameters[(int)AI_PARAMETER.NUM_AI_PARAMETERS] = player.Score;
            //Had 25; 24 to sqrt gives 5 now
            int turnsLeft = 25 - 5 * game.CurrentPhaseIndex - game.CurrentRoundIndex;
            //add one for the moment the one die taken at the start of turn is in a players holding, but hasn't been placed yet
            int fullTurnsLeft = 5 - game.CurrentRoundIndex;
            if (game.CurrentPhaseIndex < 0)
            {
                turnsLeft = 25;
                fullTurnsLeft = 5;
            }
            if (player.HasAvailableDice())
            {
                turnsLeft++;
                fullTurnsLeft++;
            }
            // Whole points, not hundredths. Workers / 2 and MineFields.Count / 2 are integer
            // divisions, so three workers add 1.
            if (turnsLeft == 0)
            {
                parameters[(int)AI_PARAMETER.NUM_AI_PARAMETERS] +=
                    player.Silverlings + player.Workers / 2 + player.MineFields.Count;
                if (player.CollectedKnowledge.Contains(2))
                    parameters[(int)AI_PARAMETER.NUM_AI_PARAMETERS] += player.MineFields.Count / 2;

                aiPersonality = tempPers;
                return parameters;
            }
            // Same preparation as EvaluatePlayer: sqrtTurns, ship spot, largest unfinished city
            // and duplicate-building knowledge.
            double sqrtTurns = Math.Sqrt(turnsLeft);
            int fullWatersCount = BB7x7.bitcount(player.Map.FieldColorBitBoards[(int)FieldColor.River] & player.Map.FilledFields);
            int numPlayers = game.PlayerGuidsSorted.Count;
            int biggestUnfilledCity = 0;
            bool hasDuplicateKnowledge = player.CollectedKnowledge.Contains(Knowledge.CanPlaceSameBuidlingsNextToEachOther);

            double[] targetEase = new double[6];

            ulong[] distanceFromReachable = new ulong[6];
            distanceFromReachable[0] = player.Map.ReachableFieldBB.bb;
            for (int i = 1; i < 6; i++)
                distanceFromReachable[i] = BB7x7.NeighboringEmpty(new BB7x7(distanceFromReachable[i - 1])) | distanceFromReachable[i - 1];

            //number of die numbers per color that can be placed on reachable spaces this turn
            int[] freePlacementByColor = new int[6];
            int[] unoccupiedByColorSelf = new int[6];
            // Same per-color pass as EvaluatePlayer, without the supply count, leafOnly or
            // hasNeededTiles.
            for (int j = 0; j < 6; j++)
            {
                int minColorOpen = 99, secondMinColorOpen = 99;
                foreach (Player opponent in game.Players.Values)
                {
                    int opponentOccupancy = BB7x7.bitcount(opponent.Map.FieldColorBitBoards[j] & ~opponent.Map.FilledFields);

                    if (player.Id == opponent.Id) unoccupiedByColorSelf[j] = opponentOccupancy;
                    if (opponentOccupancy < minColorOpen)
                    {
                        secondMinColorOpen = minColorOpen;
                        minColorOpen = opponentOccupancy;
                    }
                    else if (opponentOccupancy < secondMinColorOpen)
                    {
                        secondMinColorOpen = opponentOccupancy;
                    }
                }
                targetEase[j] = 0.5 * (minColorOpen + secondMinColorOpen);

                bool hasColorKnowledge = false;
                switch ((FieldColor)j)
                {
                    case FieldColor.Castle:
                    case FieldColor.Mountain:
                    case FieldColor.Knowledge:
                        hasColorKnowledge = player.CollectedKnowledge.Contains(11); break;
                    case FieldColor.City:
                        hasColorKnowledge = player.CollectedKnowledge.Contains(9); break;
                    case FieldColor.Pasture:
                    case FieldColor.River:
                        hasColorKnowledge = player.CollectedKnowledge.Contains(10); break;
                    default: throw new Exception("Unknown color");
                }
                bool[] willPlace = new bool[6];
                for (int dice = 0; dice < 6; dice++)
                {
                    if (!willPlace[dice] && (player.Map.FieldColorBitBoards[j].bb
                            & player.Map.DieNumberBitBoards[dice].bb
                            & player.Map.ReachableFieldBB.bb) != 0)
                    {//reachable and matching a number
                        willPlace[dice] = true;
                        if (hasColorKnowledge)
                        {//adjacent numbers
                            willPlace[nextHigherNumber[dice]] = willPlace[nextLowerNumber[dice]] = true;
                        }
                    }
                }
                for (int dice = 0; dice < 6; dice++)
                {
                    if (willPlace[dice])
                    {
                        freePlacementByColor[j]++;
                    }
                }
                // Same nearest-distance search as EvaluatePlayer, but only counts are recorded: 1
                // toward MISSING_IN_1 and k − 1 toward MISSING_DIST, without the helpful-color
                // reduction.
                if (unoccupiedByColorSelf[j] > 0)
                    for (int k = 0; k < 6; k++)
                        if ((distanceFromReachable[k] & player.Map.FieldColorBitBoards[j].bb) > 0)
                        {//for each color, indicate the distance from the nearest tile to be placed to the nearest space
                            if (k > 0)
                            { //only an unfilled placeable color matters
                                parameters[(int)AI_PARAMETER.MISSING_IN_1]++;
                                parameters[(int)AI_PARAMETER.MISSING_DIST] += (k - 1);
                            }
                            break;
                        }
            }

            //count the number of unfilled cities by the card types in them, and for incomplete city regions count holding
            //opportunity, and region set multiplier
            int[] sizeCount = new int[8]; //special are at indices 0-7
            // Same sizeCount tally as EvaluatePlayer, which the building knowledge features depend
            // on.
            foreach (Region region in player.Map.Regions.Values)
            {
                if (region.Color == FieldColor.City && region.NumberCompleted < region.RegionSize)
                    for (int i = 0; i < 8; i++) //special buildings by index
                        if (hasDuplicateKnowledge)
                            sizeCount[i] += region.RegionSize - region.NumberCompleted;
                        else
                        {
                            bool buildingAbsent = true;
                            foreach (int fieldId in region.FieldIds)
                            {
                                if (player.Map.Fields[fieldId].TileId > -1
                                    && (int)game.AllTiles[player.Map.Fields[fieldId].TileId].BuildingType == i)
                                {
                                    buildingAbsent = false;
                                    break;
                                }
                            }
                            if (buildingAbsent) sizeCount[i]++;
                        }
            }

            int[] tilesInHolding = new int[6];
            for (int i = 0; i < 3; i++)
            {
                if (player.TileIDsStorage[i] != -1)
                    tilesInHolding[(int)game.AllTiles[player.TileIDsStorage[i]].Color]++;
            }

            int[][] valuePerColorSize = new int[6][];
            for (int i = 0; i < 6; i++)
                valuePerColorSize[i] = new int[6];
            bool[] multipleRegion = new bool[6];
            foreach (Region region in player.Map.Regions.Values)
            {
                int regionOpenings = region.RegionSize - region.NumberCompleted;
                if (regionOpenings == 0)
                {
                    continue;
                }

                if (region.Color == FieldColor.City && region.RegionSize > biggestUnfilledCity)
                    biggestUnfilledCity = region.RegionSize;

                // Fills valuePerColorSize exactly as EvaluatePlayer does, for
                // StorageTileParameters to use up.
                for (int i = 0; i < 6; i++)
                    if ((distanceFromReachable[i] & region.LocationsBitBoard.bb) > 0)
                    {
                        valuePerColorSize[(int)region.Color][i] += regionOpenings;
                        break;
                    }

                // Counts each further started region of a color toward MULTIPLE_REGIONS.
                if (region.NumberCompleted > 0)
                {
                    if (multipleRegion[(int)region.Color])
                    {
                        parameters[(int)AI_PARAMETER.MULTIPLE_REGIONS]++;
                    }
                    multipleRegion[(int)region.Color] = true;
                }

                // Adds the same fractionThroughPhase factors that EvaluatePlayer multiplies by the
                // SIZE_* weights.
                double fractionThroughPhase = turnsLeft / 12.5;
                if ((distanceFromReachable[1] & region.LocationsBitBoard.bb) != 0)
                {
                    if (region.RegionSize == 2)
                    {
                        parameters[(int)AI_PARAMETER.SIZE_2_IN_2] += fractionThroughPhase;
                        if ((player.Map.ReachableFieldBB.bb & region.LocationsBitBoard.bb) != 0)
                        {//bonus for being able to complete the region this round (double count for both set and reachable)
                            parameters[(int)AI_PARAMETER.SIZE_2_IN_1] += fractionThroughPhase;
                        }
                    }
                    if (region.RegionSize == 1)
                    {
                        parameters[(int)AI_PARAMETER.SIZE_1_IN_2] += fractionThroughPhase;
                        if ((player.Map.ReachableFieldBB.bb & region.LocationsBitBoard.bb) != 0)
                        {
                            parameters[(int)AI_PARAMETER.SIZE_1_IN_1] += fractionThroughPhase;
                        }

                    }
                }
            }

            // Same holding discount as EvaluatePlayer; it is passed on as the feature multiplier.
            double genDisc = Math.Min(1d, 0.2 * turnsLeft);

            int numOpenStorage = 0;

            // tilesInHolding is rebuilt slot by slot, so each held tile sees its color's open
            // count reduced by the tiles of that color counted so far, including itself.
            for (int i = 0; i < 6; i++)
                tilesInHolding[i] = 0;
            for (int i = 0; i < 3; i++)
            {
                if (player.TileIDsStorage[i] != -1)
                {
                    tilesInHolding[(int)game.AllTiles[player.TileIDsStorage[i]].Color]++;
                    numOpenStorage++;
                    Tile tile = game.AllTiles[player.TileIDsStorage[i]];
                    StorageTileParameters(game, player, tile, freePlacementByColor[(int)tile.Color],
                        turnsLeft, fullWatersCount, BB7x7.bitcount(player.Map.FieldColorBitBoards[(int)tile.Color] & ~player.Map.FilledFields) - tilesInHolding[(int)tile.Color], numPlayers,
                        sqrtTurns, biggestUnfilledCity, unoccupiedByColorSelf, hasDuplicateKnowledge, sizeCount, ref parameters,
                        genDisc, ref valuePerColorSize);
                }
            }

            // The empty-storage feature carries the discount; the full-storage feature counts 1.
            if (numOpenStorage == 0)
                parameters[(int)AI_PARAMETER.H_EMPTY] += genDisc;
            else if (numOpenStorage == 3)
                parameters[(int)AI_PARAMETER.H_FULL]++;

            // BONUS_PROGRESS is counted for every color with the linear formula, and only where
            // the estimate lies strictly between 0 and 100·players + 300, i.e. where the clamp
            // does not flatten it.
            for (int i = 0; i < 6; i++)
            {
                int avgDistSelfFraction = 4; //3/4
                if (i == 4 || i == 0) avgDistSelfFraction = 2; //1/2 
                else if (i == 2) avgDistSelfFraction = 1; //2/2
                double debugBonusScore = (targetEase[i] - unoccupiedByColorSelf[i]) * avgDistSelfFraction * aiParameters[aiPersonality][(int)AI_PARAMETER.BONUS_PROGRESS] + 100 * numPlayers + 150;
                if (debugBonusScore > 0 && debugBonusScore < 100 * numPlayers + 300)
                {
                    parameters[(int)AI_PARAMETER.BONUS_PROGRESS] += (targetEase[i] - unoccupiedByColorSelf[i]) * avgDistSelfFraction;
                }
            }

            // Raw counts that EvaluatePlayer multiplies by the two play-order weights.
            parameters[(int)AI_PARAMETER.PLAY_ORDER_STACK]
                = numPlayersBelowMeOnStack(game.ShipTrack[fullWatersCount], player.Id);
            parameters[(int)AI_PARAMETER.PLAY_ORDER_SPACE]
                = weightedPlayersBehindMe(game.ShipTrack, fullWatersCount);

            // Silverling features are split between the end-game and normal columns, mirroring
            // EvaluatePlayer.
            if (turnsLeft < 3)
            {
                parameters[(int)AI_PARAMETER.SILVER_END] = player.Silverlings;
                parameters[(int)AI_PARAMETER.TWO_SILVER_END] = player.Silverlings > 1 ? 1 : 0;
            }
            else
            {
                parameters[(int)AI_PARAMETER.SILVER_NORMAL] = player.Silverlings;
                parameters[(int)AI_PARAMETER.TWO_SILVER_NORMAL] = player.Silverlings > 1 ? 1 : 0;
            }

            // Worker features mirror EvaluatePlayer: the capped count, and a 1 in the NO_WORKER or
            // ONE_WORKER slot.
            parameters[(int)AI_PARAMETER.WORKER] = Math.Min(2 * turnsLeft, player.Workers);
            if (player.Workers == 0)
                parameters[(int)AI_PARAMETER.NO_WORKER] = 1d;
            else if (player.Workers == 1)
                parameters[(int)AI_PARAMETER.ONE_WORKER] = 1d;
            // Mines count toward the column of the current phase.
            parameters[(int)AI_PARAMETER.MINE_PHASE_A + game.CurrentPhaseIndex] += player.MineFields.Count;

            foreach (int goodsAmount in player.TradegoodsAmounts)
            {
                // The clamp is decided with ONE_GOOD_BASE for every stack. Below 100, the stack
                // counts as plain points (one per good) in the last slot; otherwise sqrtTurns ×
                // players × amount goes to ONE_GOOD_BASE or GOODS_BASE.
                double weightedGoodsValue = sqrtTurns * numPlayers * aiParameters[aiPersonality][(int)AI_PARAMETER.ONE_GOOD_BASE];
                if (goodsAmount == 1)
                {
                    if (weightedGoodsValue < 100)
                        parameters[(int)AI_PARAMETER.NUM_AI_PARAMETERS]++;
                    else
                        parameters[(int)AI_PARAMETER.ONE_GOOD_BASE] += sqrtTurns * numPlayers * goodsAmount;
                }
                else if (goodsAmount > 1)
                {
                    if (weightedGoodsValue < 100)
                        parameters[(int)AI_PARAMETER.NUM_AI_PARAMETERS] += goodsAmount;
                    else
                        parameters[(int)AI_PARAMETER.GOODS_BASE] += sqrtTurns * (numPlayers) * goodsAmount;
                }
            }

            // Each owned knowledge adds its own feature counts at full weight.
            foreach (int knowledgeType in player.CollectedKnowledge)
            {
                KnowledgeParameters(game, player, knowledgeType, numPlayers,
                    sqrtTurns, biggestUnfilledCity, unoccupiedByColorSelf,
                    hasDuplicateKnowledge, sizeCount, turnsLeft,
                    ref parameters, genDisc);
            }

            aiPersonality = tempPers;
            return parameters;
        }

        /// <summary>
        /// Calculate the value of holding a tile in the holding area based on:
        ///  * number values in tiles slots
        ///  * Cleared special buildings
        ///  * Available holding for tiles of this color
        ///  * Turns until coop completion
        ///  * Cleared region counts for evaluating the current position
        ///  * Best favor position for second money bonus
        /// </summary>
        /// <param name="game"></param>
        /// <param name="player"></param>
        /// <param name="tile"></param>
        /// <param name="freePlacementNumbers">Number of die numbers that can place a tile of this color this turn</param>
        /// <param name="turnsLeft">numTurns holding a tile of this color will count for, i.e. 0 for last turn</param>
        /// <param name="numShips">Number of filled river spaces, i.e. the player's position on the ship track</param>
        /// <param name="emptyOfColor">Number of spaces available to be filled by a tile of this tile's color</param>
        /// <param name="numPlayers"></param>
        /// <param name="sqrtTurns">turnsLeft precomputed</param>
        /// <param name="biggestUnfilledCity">Size of largest unfilled city on map</param>
        /// <param name="emptyByColor">For each color, the spaces of that color remaining open on the player's board</param>
        /// <param name="hasDuplicateKnowledge"></param>
        /// <param name="sizeCount"></param>
        /// <param name="valuePerColorSize"></param>
        /// <param name="hasTileOfColor">For each color, whether a tile of that color is held</param>
        /// <param name="totalUnplaceable">Count of held tiles that can't be placed this turn</param>
        /// <returns></returns>
        private double StorageTileValue(Game game, Player player, Tile tile, int freePlacementNumbers, int turnsLeft, int numShips, int emptyOfColor,
                int numPlayers, double sqrtTurns, int biggestUnfilledCity, int[] emptyByColor, 
                bool hasDuplicateKnowledge, int[] sizeCount, ref int[][] valuePerColorSize,
                bool[] hasTileOfColor, ref int totalUnplaceable)
        {
            // A held tile is worth nothing when no turns are left.
            if (turnsLeft == 0)
                return 0;

            double value = 0;

            // valueCategory is the nearest growth distance that still has an unclaimed opening of
            // this tile's color; that opening is then claimed. 6 means none is left.
            int valueCategory = 6;

            for (int i = 0; i < 6; i++)
            {
                if (valuePerColorSize[(int)tile.Color][i] > 0)
                {
                    valueCategory = i;
                    valuePerColorSize[(int)tile.Color][i]--;
                    break;
                }
            }

            // Each die number that can place this color now adds H_FREE_DIE.
            value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_FREE_DIE] * freePlacementNumbers;
            // A tile that no die can place now, or a city tile whose building no unfinished city
            // can take, counts as unplaceable. The shared counter makes the second such tile cost
            // 1000 and the third 10000.
            if (freePlacementNumbers == 0 || (tile.Color == FieldColor.City && sizeCount[(int)tile.BuildingType] == 0))
            {
                totalUnplaceable++;
                if (totalUnplaceable == 2)
                    value -= 1000;
                else if (totalUnplaceable == 3)
                    value -= 10000;

                // Distance cost: HOLDING_DIST_1 + (valueCategory − 1)·HOLDING_DIST_ADDL. Category
                // 3, for example, gives HOLDING_DIST_1 + 2·HOLDING_DIST_ADDL.
                value += aiParameters[aiPersonality][(int)AI_PARAMETER.HOLDING_DIST_1]
                    + (valueCategory - 1) * aiParameters[aiPersonality][(int)AI_PARAMETER.HOLDING_DIST_ADDL];

                // With no open field of the color, or a blocked city building, only the costs
                // above apply.
                if (emptyOfColor <= 0 || (tile.Color == FieldColor.City && sizeCount[(int)tile.BuildingType] == 0))
                    return value;

                //incrementally decrease the value of spaces of this color that are further away
                bool[] adjacentColor = new bool[6];
                // Each held color bordering the way to open fields of this color takes back half
                // of the matching distance weight.
                AddHelpfulColors(player.Map.FieldColorBitBoards[(int)tile.Color].bb & ~player.Map.FilledFields.bb,
                                player.Map, ref adjacentColor);
                for (int i = 0; i < 6; i++)
                {
                    if (adjacentColor[i] && hasTileOfColor[i])
                    {
                        if (valueCategory == 1)
                        {
                            value -= 0.5 * aiParameters[aiPersonality][(int)AI_PARAMETER.HOLDING_DIST_1];
                        }
                        else
                        {
                            value -= 0.5 * aiParameters[aiPersonality][(int)AI_PARAMETER.HOLDING_DIST_ADDL];
                        }
                    }
                }
            }

            switch (tile.Color)
            {
                case FieldColor.Castle:
                    value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_CASTLE];
                    break;

                case FieldColor.City:
                {
                    double regionBonus = 0;

                    switch (tile.BuildingType)
                    {
                        // A bank counts as two silverlings, plus the two-silver weight if the
                        // player has fewer than two, using end-game weights below three turns. The
                        // result is scaled by GENERAL_HOLDING_DISCOUNT.
                        case BuildingType.Bank:
                            if (turnsLeft < 3)
                            {
                                value += aiParameters[aiPersonality][(int)AI_PARAMETER.GENERAL_HOLDING_DISCOUNT] * (2 * aiParameters[aiPersonality][(int)AI_PARAMETER.SILVER_END]
                                        + (player.Silverlings < 2 ? aiParameters[aiPersonality][(int)AI_PARAMETER.TWO_SILVER_END] : 0));
                            }
                            else
                            {
                                value += aiParameters[aiPersonality][(int)AI_PARAMETER.GENERAL_HOLDING_DISCOUNT] * (2 * aiParameters[aiPersonality][(int)AI_PARAMETER.SILVER_NORMAL]
                                        + (player.Silverlings < 2 ? aiParameters[aiPersonality][(int)AI_PARAMETER.TWO_SILVER_NORMAL] : 0));
                            }
                            break;

                        // A boarding house counts as four workers, minus the zero- or one-worker
                        // weight it would clear. It gains H_BOARDING_KNOW with knowledge 8
                        // ("worker +/-2").
                        case BuildingType.BoardingHouse:
                            value += aiParameters[aiPersonality][(int)AI_PARAMETER.GENERAL_HOLDING_DISCOUNT] * 4 * aiParameters[aiPersonality][(int)AI_PARAMETER.WORKER];
                            if (player.Workers == 0)
                            {
                                value -= aiParameters[aiPersonality][(int)AI_PARAMETER.GENERAL_HOLDING_DISCOUNT] * aiParameters[aiPersonality][(int)AI_PARAMETER.NO_WORKER];
                            }
                            else if (player.Workers == 1)
                            {
                                value -= aiParameters[aiPersonality][(int)AI_PARAMETER.GENERAL_HOLDING_DISCOUNT] * aiParameters[aiPersonality][(int)AI_PARAMETER.ONE_WORKER];
                            }
                            if (player.CollectedKnowledge.Contains(8))
                            {
                                value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_BOARDING_KNOW];
                            }
                            break;

                        case BuildingType.CarpentersWorkshop:
                            value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_WORKSHOP] + regionBonus;
                            break;

                        case BuildingType.Church:
                            value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_CHURCH] + regionBonus;
                            break;

                        case BuildingType.CityHall:
                            value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_CITY_HALL];
                            break;

                        case BuildingType.Market:
                            value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_MARKET] + regionBonus;
                            break;

                        case BuildingType.Warehouse:
                        {
                            // Warehouse value grows with the largest goods stack, capped at
                            // H_WAREHOUSE_MAX_GOODS goods.
                            int maxGood = 0;
                            foreach (int amount in player.TradegoodsAmounts)
                            {
                                if (amount > maxGood)
                                    maxGood = amount;
                            }
                            value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_WAREHOUSE_INT]
                                        + aiParameters[aiPersonality][(int)AI_PARAMETER.H_WAREHOUSE_GOODS]
                                            * Math.Min(aiParameters[aiPersonality][(int)AI_PARAMETER.H_WAREHOUSE_MAX_GOODS], maxGood);
                            break;
                        }
                        case BuildingType.Watchtower:
                            value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_TOWER];
                            break;
                        // Any building type not listed throws.
                        default:
                            throw new Exception("Unknown building type");
                    }
                    break;
                }
                case FieldColor.Knowledge:
                {
                    // Knowledge ids below 15 keep 80 % of their value; ids 15 and up earn 100
                    // extra while more than three turns remain. In the final phase the value is
                    // also scaled by GENERAL_HOLDING_DISCOUNT.
                    double addMult = 1.0;
                    if (tile.KnowledgeType < 15)
                        addMult = 0.8;
                    else if (turnsLeft > 3)
                        value += 100;
                    if (game.CurrentPhaseIndex == 4)
                        value += addMult
                                    * KnowledgeValue(game, player, tile.KnowledgeType,
                                        numPlayers, sqrtTurns, biggestUnfilledCity, emptyByColor,
                                        hasDuplicateKnowledge, sizeCount, turnsLeft)
                                    * aiParameters[aiPersonality][(int)AI_PARAMETER.GENERAL_HOLDING_DISCOUNT];
                    else
                        value += addMult
                                    * KnowledgeValue(game, player, tile.KnowledgeType,
                                        numPlayers, sqrtTurns, biggestUnfilledCity, emptyByColor,
                                        hasDuplicateKnowledge, sizeCount, turnsLeft);
                    break;
                }
                case FieldColor.Mountain:
                {
                    // Phase slot from turns left, using integer division: turnsLeft 13 gives 5 −
                    // 12/5 = 3, so the weight at MINE_PHASE_A + 3 is used.
                    int phaseSlot = (5 - (turnsLeft - 1) / 5); //very loose bound for worker being placed in early round

                    value += aiParameters[aiPersonality][(int)AI_PARAMETER.MINE_PHASE_A + phaseSlot];
                    // Before round index 4, a mine gains 100 more.
                    if (game.CurrentRoundIndex < 4)
                    {
                        value += 100;
                    }
                    break;
                }
                case FieldColor.Pasture:
                    // Pasture value is computed for one turn fewer, never below 0.
                    value += AnimalHoldingValue(game, player, tile.AnimalType, tile.AnimalAmount, Math.Max(0, turnsLeft - 1));
                    break;
                case FieldColor.River:
                    // Ship value follows the play-order term of EvaluatePlayer if the player moved
                    // one spot ahead and the players already there ended up below it. Each of them
                    // gains STACK; each player now below changes from STACK to SPACE; each player
                    // now above or behind adds SPACE.
                    value += aiParameters[aiPersonality][(int)AI_PARAMETER.PLAY_ORDER_STACK]
                            * numPlayersInNextSpot(game.ShipTrack, numShips)
                        + (aiParameters[aiPersonality][(int)AI_PARAMETER.PLAY_ORDER_SPACE]
                            - aiParameters[aiPersonality][(int)AI_PARAMETER.PLAY_ORDER_STACK])
                            * numPlayersBelowMeOnStack(game.ShipTrack[numShips], player.Id)
                        + aiParameters[aiPersonality][(int)AI_PARAMETER.PLAY_ORDER_SPACE]
                            * (numPlayersAboveMeOnStack(game.ShipTrack[numShips], player.Id)
                                + numPlayersBehindMe(game.ShipTrack, numShips));
                    value += aiParameters[aiPersonality][(int)AI_PARAMETER.H_SHIP];
                    break;
                // Every tile color must be handled; anything else throws.
                default:
                    throw new Exception("Unknown color");
            }

            return value;
        }

        private void StorageTileParameters(Game game, Player player, Tile tile, int freePlacementNumbers, int turnsLeft, int numShips, int emptyOfColor,
                int numPlayers, double sqrtTurns, int biggestUnfilledCity, int[] emptyByColor,
                bool hasDuplicateKnowledge, int[] sizeCount, ref double[] parameters,
                double multiplier, ref int[][] valuePerColorSize)
        {
            // Feature-counting twin of StorageTileValue. For each weight StorageTileValue would
            // apply to this tile, it adds the count times multiplier (the holding discount); fixed
            // constants are folded into the counts. It shares valuePerColorSize with the caller,
            // so openings are claimed the same way.
            if (turnsLeft == 0)
                return;

            int valueCategory = 6;

            for (int i = 0; i < 6; i++)
            {
                if (valuePerColorSize[(int)tile.Color][i] > 0)
                {
                    valueCategory = i;
                    valuePerColorSize[(int)tile.Color][i]--;
                    break;
                }
            }

            parameters[(int)AI_PARAMETER.H_FREE_DIE] += freePlacementNumbers * multiplier;
            // Counts as unplaceable only when no die number fits, and stops early only when the
            // color has no open field left.
            if (freePlacementNumbers == 0)
            {
                parameters[(int)AI_PARAMETER.HOLDING_DIST_1] += multiplier;
                parameters[(int)AI_PARAMETER.HOLDING_DIST_ADDL] += multiplier * (valueCategory - 1);
                if (emptyOfColor == 0)
                    return;
            }

            switch (tile.Color)
            {
                case FieldColor.Castle:
                    parameters[(int)AI_PARAMETER.H_CASTLE] += multiplier;
                    break;

                case FieldColor.City:

                    switch (tile.BuildingType)
                    {
                        case BuildingType.Bank:
                            if (turnsLeft < 3)
                            {
                                // Bank counts: two silverlings and, under two owned, the
                                // two-silver flag, split by end-game or normal columns.
                                parameters[(int)AI_PARAMETER.SILVER_END] += 2 * multiplier;
                                if (player.Silverlings < 2)
                                {
                                    parameters[(int)AI_PARAMETER.TWO_SILVER_END] += multiplier;
                                }
                            }
                            else
                            {
                                parameters[(int)AI_PARAMETER.SILVER_NORMAL] += 2 * multiplier;
                                if (player.Silverlings < 2)
                                {
                                    parameters[(int)AI_PARAMETER.TWO_SILVER_NORMAL] += multiplier;
                                }
                            }
                            break;

                        case BuildingType.BoardingHouse:
                            // The boarding house's four workers are folded into the WORKER feature
                            // as 4 × GENERAL_HOLDING_DISCOUNT per tile, and the zero- and
                            // one-worker flags are reduced by the same discount.
                            parameters[(int)AI_PARAMETER.WORKER] += multiplier * (4 * aiParameters[aiPersonality][(int)AI_PARAMETER.GENERAL_HOLDING_DISCOUNT]);
                            if (player.Workers == 0)
                            {
                                parameters[(int)AI_PARAMETER.NO_WORKER] -= multiplier * aiParameters[aiPersonality][(int)AI_PARAMETER.GENERAL_HOLDING_DISCOUNT];
                            }
                            else if (player.Workers == 1)
                            {
                                parameters[(int)AI_PARAMETER.ONE_WORKER] -= multiplier * aiParameters[aiPersonality][(int)AI_PARAMETER.GENERAL_HOLDING_DISCOUNT];
                            }
                            if (player.CollectedKnowledge.Contains(8))
                            {
                                parameters[(int)AI_PARAMETER.H_BOARDING_KNOW] += multiplier;
                            }
                            break;

                        case BuildingType.CarpentersWorkshop:
                            parameters[(int)AI_PARAMETER.H_WORKSHOP] += multiplier;
                            break;

                        case BuildingType.Church:
                            parameters[(int)AI_PARAMETER.H_CHURCH] += multiplier;
                            break;

                        case BuildingType.CityHall:
                            parameters[(int)AI_PARAMETER.H_CITY_HALL] += multiplier;
                            break;

                        case BuildingType.Market:
                            parameters[(int)AI_PARAMETER.H_MARKET] += multiplier;
                            break;

                        case BuildingType.Warehouse:
                        {
                            int maxGood = 0;
                            foreach (int amount in player.TradegoodsAmounts)
                            {
                                if (amount > maxGood)
                                    maxGood = amount;
                            }
                            parameters[(int)AI_PARAMETER.H_WAREHOUSE_INT] += multiplier;
                            // Above the cap, the MAX_GOODS feature is counted and the cap itself
                            // goes into GOODS; otherwise the actual largest stack goes into GOODS.
                            if (maxGood > aiParameters[aiPersonality][(int)AI_PARAMETER.H_WAREHOUSE_MAX_GOODS])
                            {
                                parameters[(int)AI_PARAMETER.H_WAREHOUSE_MAX_GOODS] += multiplier;
                                parameters[(int)AI_PARAMETER.H_WAREHOUSE_GOODS] += aiParameters[aiPersonality][(int)AI_PARAMETER.H_WAREHOUSE_MAX_GOODS] * multiplier;
                            }
                            else
                            {
                                parameters[(int)AI_PARAMETER.H_WAREHOUSE_GOODS] += maxGood * multiplier;
                            }
                            break;
                        }
                        case BuildingType.Watchtower:
                            parameters[(int)AI_PARAMETER.H_TOWER] += multiplier;
                            break;
                        default:
                            throw new Exception("Unknown building type");
                    }
                    break;

                case FieldColor.Knowledge:
                {
                    double addMult = 1.0d;
                    // The 0.8 factor for knowledge ids below 15 is folded into the multiplier
                    // passed on.
                    if (tile.KnowledgeType < 15)
                        addMult = 0.8;

                    KnowledgeParameters(game, player, tile.KnowledgeType,
                        numPlayers, sqrtTurns, biggestUnfilledCity, emptyByColor,
                        hasDuplicateKnowledge, sizeCount, turnsLeft,
                        ref parameters, multiplier * addMult);
                    break;
                }
                case FieldColor.Mountain:
                {
                    int phaseSlot = (5 - (turnsLeft - 1) / 5); //very loose bound for worker being placed in early round

                    // Same phase slot as StorageTileValue.
                    parameters[(int)AI_PARAMETER.MINE_PHASE_A + phaseSlot] += multiplier;
                    break;
                }
                case FieldColor.Pasture:
                    AnimalHoldingParameters(game, player, tile.AnimalType, tile.AnimalAmount, 
                            Math.Max(0, turnsLeft - 1), ref parameters, multiplier);
                    break;
                case FieldColor.River:
                    // Counts match the ship formula of StorageTileValue term by term, with the
                    // STACK share of the players below subtracted.
                    parameters[(int)AI_PARAMETER.PLAY_ORDER_STACK] += numPlayersInNextSpot(game.ShipTrack, numShips) * multiplier;
                    parameters[(int)AI_PARAMETER.PLAY_ORDER_SPACE] += numPlayersBelowMeOnStack(game.ShipTrack[numShips], player.Id) * multiplier;
                            parameters[(int)AI_PARAMETER.PLAY_ORDER_STACK] -= numPlayersBelowMeOnStack(game.ShipTrack[numShips], player.Id) * multiplier;
                    parameters[(int)AI_PARAMETER.PLAY_ORDER_SPACE] += numPlayersAboveMeOnStack(game.ShipTrack[numShips], player.Id) * multiplier
                                + numPlayersBehindMe(game.ShipTrack, numShips) * multiplier;
                    parameters[(int)AI_PARAMETER.H_SHIP] += multiplier;
                    break;
                default:
                    throw new Exception("Unknown color");
            }
        }

        private double KnowledgeValue(Game game, Player player, int knowledgeType, int numPlayers,
                double sqrtTurns, int biggestUnfilledCity, int[] emptyByColor,
                bool hasDuplicateKnowledge, int[] sizeCount, int turnsLeft)
        {
            // Value in hundredths of a point of owning knowledge knowledgeType, ids 1–26 as
            // labelled in KnowledgeName; other ids add nothing. Ongoing abilities scale with
            // turnsLeft or its square root, and point bonuses are capped by what the map can still
            // deliver.
            double hold = 0;
            double emptyCount = 0;
            #region knowledge by knonledge type
            switch (knowledgeType)
            {
                case 1: //Duplicate (max 6 workers in contrast to 12 knowledge)
                    // Duplicate knowledge is worth at least K_DUP_MIN_VAL and grows with the
                    // largest unfinished city, but only while such a city exists.
                    if (biggestUnfilledCity > 0)
                        hold += Math.Max(aiParameters[aiPersonality][(int)AI_PARAMETER.K_DUP_MIN_VAL],
                            aiParameters[aiPersonality][(int)AI_PARAMETER.K_DUP_BASE]
                                + aiParameters[aiPersonality][(int)AI_PARAMETER.K_DUP_OFFSET] * biggestUnfilledCity);
                    break;
                case 2: //Worker, mine
                    // Each mine is worth K_WORKER_MINE per phase after the current one, plus a
                    // flat 50.
                    hold += player.MineFields.Count
                                * (aiParameters[aiPersonality][(int)AI_PARAMETER.K_WORKER_MINE] * (4 - game.CurrentPhaseIndex) + 50);
                    break;
                case 3: //2 silver
                    // Sale-related abilities scale with sqrtTurns.
                    hold += sqrtTurns * aiParameters[aiPersonality][(int)AI_PARAMETER.K_TWO_SILVER_SALE];
                    break;
                case 4: //Worker from sale (2silv for two goods +) 
                    hold += sqrtTurns * aiParameters[aiPersonality][(int)AI_PARAMETER.K_WORKER_SALE];
                    break;
                case 5: //ship gets 2 goods, plus benefit from more players on track
                    // Ship-goods knowledge adds a per-player slope on top of its intercept, both
                    // scaled by sqrtTurns.
                    hold += sqrtTurns * (aiParameters[aiPersonality][(int)AI_PARAMETER.K_TWO_GOODS_SHIP_INT]
                                + numPlayers * aiParameters[aiPersonality][(int)AI_PARAMETER.K_TWO_GOODS_SHIP_SLOPE_PLAYERS]);
                    break;
                case 6: //Buy from central
                    // Per-turn abilities from here to id 12 scale with turnsLeft itself rather
                    // than its root.
                    hold += turnsLeft * aiParameters[aiPersonality][(int)AI_PARAMETER.K_BUY_CENTER];
                    break;
                case 7: //1 palyer per animal
                    // The animal-point ability counts only while some pasture field is still open.
                    if (emptyByColor[(int)FieldColor.Pasture] > 0)
                        hold += sqrtTurns * aiParameters[aiPersonality][(int)AI_PARAMETER.K_1PT_ANIMAL];
                    break;
                case 8: //Worker, exchange of 2 tradegoods
                    // Worker-exchange knowledge gains per worker owned as well as per remaining
                    // turn.
                    hold += player.Workers * aiParameters[aiPersonality][(int)AI_PARAMETER.K_WORKER_PLUS2_WORK]
                                + sqrtTurns * aiParameters[aiPersonality][(int)AI_PARAMETER.K_WORKER_PLUS2_TURNS];
                    break;
                case 9: //Beige changes
                    hold += turnsLeft * aiParameters[aiPersonality][(int)AI_PARAMETER.K_BEIGE];
                    break;
                case 10: //Blue green changes
                    hold += turnsLeft * aiParameters[aiPersonality][(int)AI_PARAMETER.K_BLUE_GREEN];
                    break;
                case 11: //Gray, red, yellow changes
                    hold += turnsLeft * aiParameters[aiPersonality][(int)AI_PARAMETER.K_YELLOW_GRAY];
                    break;
                case 12: //Take changes
                    hold += turnsLeft * aiParameters[aiPersonality][(int)AI_PARAMETER.K_TAKE_PLUS1];
                    break;
                case 13: //Silver based on workers
                    hold += sqrtTurns * aiParameters[aiPersonality][(int)AI_PARAMETER.K_SILVER_PER_WORKER];
                    break;
                case 14: //4 workers
                    hold += sqrtTurns * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4_WORKERS];
                    break;
                case 15: //Sell goods for appropriate amounts
                    // Counts goods types not yet sold (six minus the nonzero SoldgoodsAmounts) and
                    // caps the value at 300 per such type; two types sold leave 4 and a cap of
                    // 1200.
                    int emptySpaces = 6;
                    foreach (int spaces in player.SoldgoodsAmounts)
                    {
                        if (spaces > 0)
                        {
                            emptySpaces--;
                        }
                    }
                    hold += Math.Min(300 * (emptySpaces + 0), sqrtTurns * aiParameters[aiPersonality][(int)AI_PARAMETER.K_3PT_GOOD_TYPE]);
                    break;
                case 16: //building Warehouse, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    // emptyCount adds up to 1 per held tile of this building (0.5 with one turn
                    // left). The value is min(400 × cities that can still take the building, 250 ×
                    // emptyCount + weight × sqrtTurns); e.g. two such cities, one held tile,
                    // weight 100 and sqrtTurns 3 give min(800, 550) = 550. Cases 17–23 repeat this
                    // for the other buildings.
                    for (int i = 0; i < 3; i++)
                    {
                        if (player.TileIDsStorage[i] >= 0 && game.AllTiles[player.TileIDsStorage[i]].BuildingType == BuildingType.Warehouse)
                        {
                            emptyCount += Math.Min(1, turnsLeft * 0.5);
                        }
                    }
                    if (hasDuplicateKnowledge)
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Warehouse], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] * sqrtTurns);
                    else
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Warehouse], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING] * sqrtTurns);
                    break;
                case 17: //building Watchtower 
                    for (int i = 0; i < 3; i++)
                    {
                        if (player.TileIDsStorage[i] >= 0 && game.AllTiles[player.TileIDsStorage[i]].BuildingType == BuildingType.Watchtower)
                        {
                            emptyCount += Math.Min(1, turnsLeft * 0.5);
                        }
                    }
                    if (hasDuplicateKnowledge)
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Watchtower], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] * sqrtTurns);
                    else
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Watchtower], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING] * sqrtTurns);
                    break;
                case 18: //building CarpentersWorkshop 
                    for (int i = 0; i < 3; i++)
                    {
                        if (player.TileIDsStorage[i] >= 0 && game.AllTiles[player.TileIDsStorage[i]].BuildingType == BuildingType.CarpentersWorkshop)
                        {
                            emptyCount += Math.Min(1, turnsLeft * 0.5);
                        }
                    }
                    if (hasDuplicateKnowledge)
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.CarpentersWorkshop], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] * sqrtTurns);
                    else
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.CarpentersWorkshop], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING] * sqrtTurns);
                    break;
                case 19: //building Church 
                    for (int i = 0; i < 3; i++)
                    {
                        if (player.TileIDsStorage[i] >= 0 && game.AllTiles[player.TileIDsStorage[i]].BuildingType == BuildingType.Church)
                        {
                            emptyCount += Math.Min(1, turnsLeft * 0.5);
                        }
                    }
                    if (hasDuplicateKnowledge)
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Church], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] * sqrtTurns);
                    else
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Church], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING] * sqrtTurns);
                    break;
                case 20: //building Market 
                    for (int i = 0; i < 3; i++)
                    {
                        if (player.TileIDsStorage[i] >= 0 && game.AllTiles[player.TileIDsStorage[i]].BuildingType == BuildingType.Market)
                        {
                            emptyCount += Math.Min(1, turnsLeft * 0.5);
                        }
                    }
                    if (hasDuplicateKnowledge)
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Market], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] * sqrtTurns);
                    else
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Market], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING] * sqrtTurns);
                    break;
                case 21: //building BoardingHouse 
                    for (int i = 0; i < 3; i++)
                    {
                        if (player.TileIDsStorage[i] >= 0 && game.AllTiles[player.TileIDsStorage[i]].BuildingType == BuildingType.BoardingHouse)
                        {
                            emptyCount += Math.Min(1, turnsLeft * 0.5);
                        }
                    }
                    if (hasDuplicateKnowledge)
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.BoardingHouse], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] * sqrtTurns);
                    else
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.BoardingHouse], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING] * sqrtTurns);
                    break;
                case 22: //building Bank 
                    for (int i = 0; i < 3; i++)
                    {
                        if (player.TileIDsStorage[i] >= 0 && game.AllTiles[player.TileIDsStorage[i]].BuildingType == BuildingType.Bank)
                        {
                            emptyCount += Math.Min(1, turnsLeft * 0.5);
                        }
                    }
                    if (hasDuplicateKnowledge)
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Bank], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] * sqrtTurns);
                    else
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.Bank], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING] * sqrtTurns);
                    break;
                case 23: //building CityHall 
                    for (int i = 0; i < 3; i++)
                    {
                        if (player.TileIDsStorage[i] >= 0 && game.AllTiles[player.TileIDsStorage[i]].BuildingType == BuildingType.CityHall)
                        {
                            emptyCount += Math.Min(1, turnsLeft * 0.5);
                        }
                    }
                    if (hasDuplicateKnowledge)
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.CityHall], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] * sqrtTurns);
                    else
                        hold += Math.Min(400 * sizeCount[(int)BuildingType.CityHall], 250 * emptyCount
                            + aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING] * sqrtTurns);
                    break;
                case 24: //building Animal 
                    // Animal-type bonus: the types still missing from the player's animals (four
                    // minus nonzero entries), 400 each but no more than open pasture fields allow,
                    // capped by weight × sqrtTurns.
                    int spacesWithoutAnimals = 4;
                    foreach (int spaces in player.AnimalAmount)
                    {
                        if (spaces > 0)
                        {
                            spacesWithoutAnimals--;
                        }
                    }
                    hold += Math.Min(400 * Math.Min(spacesWithoutAnimals, emptyByColor[(int)FieldColor.Pasture]),
                        aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_ANIMAL_TYPE] * sqrtTurns);
                    break;
                case 25: //Goods worth 1
                    // The one-point-goods ability scales with sqrtTurns.
                    hold += sqrtTurns * aiParameters[aiPersonality][(int)AI_PARAMETER.K_1PT_GOOD];
                    break;
                case 26: //Addl bonus for more players holding
                    // Capped: min(K_2PT_BONUS_MAX, turnsLeft × K_2P_BONUS_TURNS).
                    hold += Math.Min(aiParameters[aiPersonality][(int)AI_PARAMETER.K_2PT_BONUS_MAX],
                        turnsLeft * aiParameters[aiPersonality][(int)AI_PARAMETER.K_2P_BONUS_TURNS]);
                    break;
            }
            #endregion
            return hold;
        }

        private void KnowledgeParameters(Game game, Player player, int knowledgeType, int numPlayers,
                double sqrtTurns, int biggestUnfilledCity, int[] emptyByColor,
                bool hasDuplicateKnowledge, int[] sizeCount, int turnsLeft,
                ref double[] parameters, double multiplier)
        {
            #region Knowledge by knowledge type
            // For each term of KnowledgeValue, adds multiplier-scaled counts to the feature that
            // decided the value; for a min or max it credits only the side chosen under
            // personality 0. Unknown ids add nothing.
            switch (knowledgeType)
            {
                case 1: //Duplicate (max 6 workers in contrast to 12 knowledge)
                    if (biggestUnfilledCity > 0)
                    {
                        // Credits the minimum value when it wins, otherwise the base and the
                        // per-size offset.
                        if (aiParameters[aiPersonality][(int)AI_PARAMETER.K_DUP_MIN_VAL]
                            > aiParameters[aiPersonality][(int)AI_PARAMETER.K_DUP_BASE]
                                + aiParameters[aiPersonality][(int)AI_PARAMETER.K_DUP_OFFSET] * biggestUnfilledCity)
                        {
                            parameters[(int)AI_PARAMETER.K_DUP_MIN_VAL] += multiplier;
                        }
                        else
                        {
                            parameters[(int)AI_PARAMETER.K_DUP_BASE] += multiplier;
                            parameters[(int)AI_PARAMETER.K_DUP_OFFSET] += biggestUnfilledCity * multiplier;
                        }
                    }
                    break;

                case 2: //Worker, mine
                    //variable is calculated as subtracting the value of the mines
                    parameters[(int)AI_PARAMETER.K_WORKER_MINE] += player.MineFields.Count
                                * (4 - game.CurrentPhaseIndex) * multiplier;
                    // The flat part of the mine knowledge goes into the plain-points slot as 0.5 ×
                    // multiplier.
                    parameters[(int)AI_PARAMETER.NUM_AI_PARAMETERS] += 0.5 * multiplier;
                    break;

                case 3: //2 silver

                    parameters[(int)AI_PARAMETER.K_TWO_SILVER_SALE] += sqrtTurns * multiplier;
                    break;

                case 4: //Worker from sale (2silv for two goods +)
                    parameters[(int)AI_PARAMETER.K_WORKER_SALE] += sqrtTurns * multiplier;
                    break;

                case 5: //ship gets 2 goods, plus benefit from more players on track
                    // Ship-goods knowledge records no feature.
                    break;

                case 6: //Buy from central
                    parameters[(int)AI_PARAMETER.K_BUY_CENTER] += turnsLeft * multiplier;
                    break;

                case 7: //1 palyer per animal
                    if (emptyByColor[(int)FieldColor.Pasture] > 0)
                        parameters[(int)AI_PARAMETER.K_1PT_ANIMAL] += sqrtTurns * multiplier;
                    break;

                case 8: //Worker, exchange of 2 tradegoods
                    parameters[(int)AI_PARAMETER.K_WORKER_PLUS2_WORK] += player.Workers * multiplier;
                    parameters[(int)AI_PARAMETER.K_WORKER_PLUS2_TURNS] += sqrtTurns * multiplier;
                    break;

                case 9: //Beige changes
                    parameters[(int)AI_PARAMETER.K_BEIGE] += turnsLeft * multiplier;
                    break;

                case 10: //Blue green changes
                    parameters[(int)AI_PARAMETER.K_BLUE_GREEN] += turnsLeft * multiplier;
                    break;

                case 11: //Gray, red, yellow changes
                    parameters[(int)AI_PARAMETER.K_YELLOW_GRAY] += turnsLeft * multiplier;
                    break;

                case 12: //Take changes
                    parameters[(int)AI_PARAMETER.K_TAKE_PLUS1] += turnsLeft * multiplier;
                    break;

                case 13: //Silver based on workers
                    parameters[(int)AI_PARAMETER.K_SILVER_PER_WORKER] += sqrtTurns * multiplier;
                    break;

                case 14: //4 workers
                    parameters[(int)AI_PARAMETER.K_4_WORKERS] += sqrtTurns * multiplier;
                    break;

                case 15: //Sell goods for appropriate amounts
                    int emptySpaces = 6;
                    foreach (int goodsSold in player.SoldgoodsAmounts)
                    {
                        if (goodsSold > 0)
                        {
                            emptySpaces--;
                        }
                    }
                    // Credited only when the per-turn term is below the 300-per-type cap, i.e.
                    // when it was the smaller side.
                    if (300 * emptySpaces > sqrtTurns
                        * aiParameters[aiPersonality][(int)AI_PARAMETER.K_3PT_GOOD_TYPE])
                    {
                        parameters[(int)AI_PARAMETER.K_3PT_GOOD_TYPE] += sqrtTurns * multiplier;
                    }
                    break;

                case 16: //building Warehouse, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    if (hasDuplicateKnowledge)
                    {
                        // Credits K_4PT_BUILD_DUPLICATE or K_4PT_BUILDING only when sqrtTurns ×
                        // weight stays below 400 × cities that can take the building. Cases 17–23
                        // repeat this for the other buildings.
                        if (400 * sizeCount[(int)BuildingType.Warehouse] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] += sqrtTurns * multiplier;
                        }
                    }
                    else
                    {
                        if (400 * sizeCount[(int)BuildingType.Warehouse] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILDING] += sqrtTurns * multiplier;
                        }
                    }
                    break;

                case 17: //building Watchtower, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    if (hasDuplicateKnowledge)
                    {
                        if (400 * sizeCount[(int)BuildingType.Watchtower] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] += sqrtTurns * multiplier;
                        }
                    }
                    else
                    {
                        if (400 * sizeCount[(int)BuildingType.Watchtower] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILDING] += sqrtTurns * multiplier;
                        }
                    }
                    break;

                case 18: //building CarpentersWorkshop, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    if (hasDuplicateKnowledge)
                    {
                        if (400 * sizeCount[(int)BuildingType.CarpentersWorkshop] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] += sqrtTurns * multiplier;
                        }
                    }
                    else
                    {
                        if (400 * sizeCount[(int)BuildingType.CarpentersWorkshop] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILDING] += sqrtTurns * multiplier;
                        }
                    }
                    break;

                case 19: //building Church, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    if (hasDuplicateKnowledge)
                    {
                        if (400 * sizeCount[(int)BuildingType.Church] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] += sqrtTurns * multiplier;
                        }
                    }
                    else
                    {
                        if (400 * sizeCount[(int)BuildingType.Church] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILDING] += sqrtTurns * multiplier;
                        }
                    }
                    break;

                case 20: //building Market, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    if (hasDuplicateKnowledge)
                    {
                        if (400 * sizeCount[(int)BuildingType.Market] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] += sqrtTurns * multiplier;
                        }
                    }
                    else
                    {
                        if (400 * sizeCount[(int)BuildingType.Market] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILDING] += sqrtTurns * multiplier;
                        }
                    }
                    break;

                case 21: //building BoardingHouse, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    if (hasDuplicateKnowledge)
                    {
                        if (400 * sizeCount[(int)BuildingType.BoardingHouse] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] += sqrtTurns * multiplier;
                        }
                    }
                    else
                    {
                        if (400 * sizeCount[(int)BuildingType.BoardingHouse] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILDING] += sqrtTurns * multiplier;
                        }
                    }
                    break;

                case 22: //building Bank, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    if (hasDuplicateKnowledge)
                    {
                        if (400 * sizeCount[(int)BuildingType.Bank] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] += sqrtTurns * multiplier;
                        }
                    }
                    else
                    {
                        if (400 * sizeCount[(int)BuildingType.Bank] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILDING] += sqrtTurns * multiplier;
                        }
                    }
                    break;

                case 23: //building CityHall, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    if (hasDuplicateKnowledge)
                    {
                        if (400 * sizeCount[(int)BuildingType.CityHall] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILD_DUPLICATE] += sqrtTurns * multiplier;
                        }
                    }
                    else
                    {
                        if (400 * sizeCount[(int)BuildingType.CityHall] > sqrtTurns
                            * aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_BUILDING])
                        {
                            parameters[(int)AI_PARAMETER.K_4PT_BUILDING] += sqrtTurns * multiplier;
                        }
                    }
                    break;

                case 24: //building Animal, (0 3 6 9) points for (0 1 2 3) space in warehouse
                    int spacesWithoutAnimals = 4;
                    foreach (int spaces in player.AnimalAmount)
                    {
                        if (spaces > 0)
                        {
                            spacesWithoutAnimals--;
                        }
                    }
                    // Credited only when both the missing-type count times 400 and the
                    // open-pasture count exceed the weighted term.
                    if (400 * spacesWithoutAnimals > aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_ANIMAL_TYPE] * sqrtTurns
                            && emptyByColor[(int)FieldColor.Pasture] > aiParameters[aiPersonality][(int)AI_PARAMETER.K_4PT_ANIMAL_TYPE] * sqrtTurns)
                    {
                        parameters[(int)AI_PARAMETER.K_4PT_ANIMAL_TYPE] += sqrtTurns * multiplier;
                    }
                    break;

                case 25: //Goods worth 1
                    parameters[(int)AI_PARAMETER.K_1PT_GOOD] += sqrtTurns * multiplier;
                    break;

                case 26: //Addl bonus for more players holding
                    // Credits whichever of the cap or the per-turn product is smaller.
                    if (aiParameters[aiPersonality][(int)AI_PARAMETER.K_2PT_BONUS_MAX]
                        < turnsLeft * aiParameters[aiPersonality][(int)AI_PARAMETER.K_2P_BONUS_TURNS])
                    {
                        parameters[(int)AI_PARAMETER.K_2PT_BONUS_MAX] += multiplier;
                    }
                    else
                    {
                        parameters[(int)AI_PARAMETER.K_2P_BONUS_TURNS] += turnsLeft * multiplier;
                    }
                    break;
            }
            #endregion
        }

        private double ProbabilityCompletedThisPhase(FieldColor color, int openings, int tilesInHolding, int turnsLeft)
        {
            throw new Exception("not used any more");
        }

        /// <summary>
        /// Treat pastures specially, since knowledge favors them above others
        /// </summary>
        /// <param name="game"></param>
        /// <param name="player"></param>
        /// <param name="type"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private double AnimalHoldingValue(Game game, Player player, AnimalType type, int count, int turnsLeft)
        {
            // Value of holding an animal tile, taken from the best unfinished pasture region. It
            // adds 100 per animal on the tile and 100 per matching animal already there, with 100
            // more for each with knowledge 7, scales that by ANIMAL_H_DISCOUNT, then adds
            // H_ANIMAL_TURNS × min(turnsLeft, openings − 1). Three animals joining a region with
            // one matching 2-animal tile, no knowledge: 500 × discount before the turns term.
            bool hasKnowledge = player.CollectedKnowledge.Contains(7);
            double extraValue = 0;
            bool anyPresent = false;
            foreach (Region region in player.Map.Regions.Values)
            {
                if (region.Color == FieldColor.Pasture && region.NumberCompleted != region.RegionSize)
                {
                    double saveFactor = count * 100;

                    if (hasKnowledge) saveFactor += 100;

                    foreach (int fieldId in region.FieldIds)
                    {
                        Field field = player.Map.Fields[fieldId];
                        if (field.TileId != -1)
                        {
                            Tile tile = game.AllTiles[field.TileId];
                            if (tile.AnimalType == type)
                            {
                                saveFactor += 100 * tile.AnimalAmount;
                                anyPresent = true;
                                if (hasKnowledge) saveFactor += 100;
                            }
                        }
                    }

                    saveFactor *= aiParameters[aiPersonality][(int)AI_PARAMETER.ANIMAL_H_DISCOUNT];
                    saveFactor += aiParameters[aiPersonality][(int)AI_PARAMETER.H_ANIMAL_TURNS] * 
                        Math.Min(turnsLeft, region.RegionSize - region.NumberCompleted - 1);

                    if (saveFactor > extraValue)
                    {
                        extraValue = saveFactor;
                    }
                }
            }
            // No unfinished pasture region means nothing to gain.
            if (extraValue == 0)
                return 0;

            // If no unfinished region already holds this type and knowledge 24 is owned, a new
            // type adds 400.
            if (!anyPresent && player.CollectedKnowledge.Contains(ANIMALKNOW))
            {//Are the 4 points for region color collected by knowledge?
                extraValue += 4 * 100;
            }

            return extraValue;
        }

        private void AnimalHoldingParameters(Game game, Player player, AnimalType type, int count, int turnsLeft, 
                ref double[] ret, double multiplier)
        {
            // Training twin of AnimalHoldingValue. It records only the H_ANIMAL_TURNS count of the
            // best region, overwriting the slot each time a better region is found.
            bool hasKnowledge = player.CollectedKnowledge.Contains(7);
            double extraValue = 0;
            foreach (Region region in player.Map.Regions.Values)
            {
                if (region.Color == FieldColor.Pasture && region.NumberCompleted != region.RegionSize)
                {
                    double saveFactor = count * 100;

                    if (hasKnowledge) saveFactor += 100;

                    foreach (int fieldId in region.FieldIds)
                    {
                        Field field = player.Map.Fields[fieldId];
                        if (field.TileId != -1)
                        {
                            Tile tile = game.AllTiles[field.TileId];
                            if (tile.AnimalType == type)
                            {
                                saveFactor += 100 * tile.AnimalAmount;
                                if (hasKnowledge) saveFactor += 100;
                            }
                        }
                    }

                    saveFactor *= aiParameters[aiPersonality][(int)AI_PARAMETER.ANIMAL_H_DISCOUNT];
                    saveFactor += aiParameters[aiPersonality][(int)AI_PARAMETER.H_ANIMAL_TURNS] * 
                        Math.Min(turnsLeft, region.RegionSize - region.NumberCompleted - 1);

                    if (saveFactor > extraValue)
                    {
                        extraValue = saveFactor;
                        ret[(int)AI_PARAMETER.H_ANIMAL_TURNS] = Math.Min(turnsLeft, region.RegionSize - region.NumberCompleted) * multiplier;
                    }
                }
            }
        }

        /// <summary>
        /// For the passed color, indicate sets to be reached by nearby tiles within (number of dice)-1 distance
        /// </summary>
        /// <param name="targets"></param>
        /// <param name="map"></param>
        /// <param name="helpfulColors"></param>
        private void AddHelpfulColors(ulong targets, PlayerMap map, ref bool[] helpfulColors)
        {
            // Marks colors of filled fields that lie near open fields of the target color, at the
            // distance where those fields are first reached from the player's reachable set. The
            // reachable set grows up to six times, and distanceToOpen is the round of the first
            // hit.
            int distanceToOpen = 0;

            ulong currOpen = map.ReachableFieldBB.bb;
            ulong inOpen;
            ulong roundsToReach = 0;
            for (int i = 1; i < 7; i++)
            {
                inOpen = currOpen & targets;
                if (inOpen == 0)
                {//if no open, grow the search
                    currOpen |= BB7x7.NeighboringEmpty(new BB7x7(currOpen));
                }
                else
                {
                    distanceToOpen = i;
                    roundsToReach = inOpen;
                    break;
                }
            }

            // These asserts run only in debug builds.
            System.Diagnostics.Debug.Assert(distanceToOpen > 0);
            // A hit in the first round means the targets are reachable now, so nothing is marked.
            if (distanceToOpen == 1) return;

            //Colors only matter if they could complete a space within the found distance
            currOpen = targets;
            // Grows the targets outward by the same distance and keeps only filled fields. The
            // result is the set of filled fields that could border a path to the targets.
            for (int i = 0; i < distanceToOpen; i++)
            {
                currOpen |= BB7x7.NeighboringEmpty(new BB7x7(currOpen));
            }
            ulong circleDistance = map.FilledFields.bb & currOpen;
            System.Diagnostics.Debug.Assert(circleDistance != 0);

            // roundsToReach holds the target fields that were hit first; they become the targets
            // of each direction test.
            AddNeighboringHexes(circleDistance, roundsToReach, map, ref helpfulColors);
        }

        /// <summary>
        /// Helper function for AddHelpfulColors. Determines which colors are relevant the indicated distance away from a set
        /// </summary>
        /// <param name="subOrigins"></param>
        /// <param name="subTargets"></param>
        /// <param name="map"></param>
        /// <param name="helpfulColors"></param>
        private void AddNeighboringHexes(ulong subOrigins, ulong subTargets, PlayerMap map, ref bool[] helpfulColors)
        {
            // Takes every pair of origin (a filled field) and target bit, picks the one or two hex
            // directions from the origin that point toward the target by comparing coordinates,
            // and marks the color of the neighbouring field in each chosen direction. Set bits are
            // walked with bitscan and cleared with x &= x − 1, and the target set is reloaded for
            // each origin.
            ulong roundsFromTargets = subTargets;

            while (subOrigins > 0)
            {
                subTargets = roundsFromTargets;

                int index = BB7x7.bitscan(subOrigins);
                Coordinate originatorCoord = BB7x7.coordinateFromIndex(index);
                while (subTargets > 0)
                {
                    int targetIndex = BB7x7.bitscan(subTargets);
                    Coordinate targetCoord = BB7x7.coordinateFromIndex(targetIndex);

                    bool[] neighboursDir = new bool[6];

                    // Target in a higher row: the direction depends on whether the column
                    // difference is negative, zero, or smaller than, equal to or larger than the
                    // row difference.
                    if (targetCoord.Y > originatorCoord.Y)
                    {
                        if (targetCoord.X < originatorCoord.X)
                        {
                            neighboursDir[4] = neighboursDir[5] = true;
                        }
                        else if (targetCoord.X == originatorCoord.X)
                        {
                            neighboursDir[5] = true;
                        }
                        else if (targetCoord.X - originatorCoord.X < targetCoord.Y - originatorCoord.Y)
                        {
                            neighboursDir[5] = neighboursDir[0] = true;
                        }
                        else if (targetCoord.X - originatorCoord.X == targetCoord.Y - originatorCoord.Y)
                        {
                            neighboursDir[0] = true;
                        }
                        else
                        {
                            neighboursDir[0] = neighboursDir[1] = true;
                        }
                    }
                    else if (targetCoord.Y < originatorCoord.Y)
                    {
                        if (targetCoord.X > originatorCoord.X)
                        {
                            neighboursDir[1] = neighboursDir[2] = true;
                        }
                        else if (targetCoord.X == originatorCoord.X)
                        {
                            neighboursDir[2] = true;
                        }
                        else if (originatorCoord.X - targetCoord.X < originatorCoord.Y - targetCoord.Y)
                        {
                            neighboursDir[3] = neighboursDir[2] = true;
                        }
                        else if (targetCoord.X - originatorCoord.X == targetCoord.Y - originatorCoord.Y)
                        {
                            neighboursDir[3] = true;
                        }
                        else
                        {
                            neighboursDir[3] = neighboursDir[4] = true;
                        }
                    }
                    else
                    {
                        // Same row: only the direction toward the target's column is used.
                        if (targetCoord.X < originatorCoord.X)
                        {
                            neighboursDir[4] = true;
                        }
                        else
                        {
                            neighboursDir[1] = true;
                        }
                    }
                    for (int i = 0; i < 6; i++)
                    {
                        if (neighboursDir[i])
                        {
                            // The neighbour index is the origin index plus the BB7x7.OFFSET entry
                            // for that direction.
                            int neighbourIndex = index + BB7x7.OFFSET[i];
                            helpfulColors[(int)map.Fields[neighbourIndex].FieldColor] = true;
                        }
                    }
                    subTargets &= subTargets - 1;
                }
                subOrigins &= subOrigins - 1;
            }
        }

        /// <summary>
        /// Value of a knowledge based on the player's opponents, for post-processing knowledge values
        /// </summary>
        /// <param name="type"></param>
        /// <param name="playerId"></param>
        /// <returns></returns>
        private int OpponentKnowledgeBonus(BuildingType type, Guid playerId)
        {
            // Returns 200 / (players − 1), by integer division, as soon as any other player owns
            // the building's "4p" knowledge (ids 16–23 in KnowledgeName); otherwise 0. Three
            // players give 100. It reads gameCopy, and with a single player the division throws
            // DivideByZeroException.
            int fairBonus = 200 / (gameCopy.PlayerGuidsSorted.Count - 1);
            switch (type)
            {
                case BuildingType.Warehouse:
                    foreach (Player control in gameCopy.Players.Values)
                    {
                        if (control.Id != playerId)
                            if (control.CollectedKnowledge.Contains(16))
                                return fairBonus;
                    }
                    break;

                case BuildingType.Watchtower:
                    foreach (Player control in gameCopy.Players.Values)
                    {
                        if (control.Id != playerId)
                            if (control.CollectedKnowledge.Contains(17))
                                return fairBonus;
                    }
                    break;

                case BuildingType.CarpentersWorkshop:
                    foreach (Player control in gameCopy.Players.Values)
                    {
                        if (control.Id != playerId)
                            if (control.CollectedKnowledge.Contains(18))
                                return fairBonus;
                    }
                    break;

                case BuildingType.Church:
                    foreach (Player control in gameCopy.Players.Values)
                    {
                        if (control.Id != playerId)
                            if (control.CollectedKnowledge.Contains(19))
                                return fairBonus;
                    }
                    break;

                case BuildingType.Market:
                    foreach (Player control in gameCopy.Players.Values)
                    {
                        if (control.Id != playerId)
                            if (control.CollectedKnowledge.Contains(20))
                                return fairBonus;
                    }
                    break;

                case BuildingType.BoardingHouse:
                    foreach (Player control in gameCopy.Players.Values)
                    {
                        if (control.Id != playerId)
                            if (control.CollectedKnowledge.Contains(21))
                                return fairBonus;
                    }
                    break;

                case BuildingType.Bank:
                    foreach (Player control in gameCopy.Players.Values)
                    {
                        if (control.Id != playerId)
                            if (control.CollectedKnowledge.Contains(22))
                                return fairBonus;
                    }
                    break;

                case BuildingType.CityHall:
                    foreach (Player control in gameCopy.Players.Values)
                    {
                        if (control.Id != playerId)
                            if (control.CollectedKnowledge.Contains(23))
                                return fairBonus;
                    }
                    break;

                default:
                    throw new Exception("Unknown building");
            }
            return 0;
        }

        //*******Player order functions********          

        private int numPlayersAboveMeOnStack(List<Guid> trackSpot, Guid id)
        {
            // The index in the stack list equals the number of players above; IndexOf returns −1
            // for an id that is not there.
            return trackSpot.IndexOf(id);
        }

        private int numPlayersBelowMeOnStack(List<Guid> trackSpot, Guid id)
        {
            // Players after this one in the list; an id that is not there gives the whole count.
            return trackSpot.Count - trackSpot.IndexOf(id) - 1;
        }

        private int numPlayersInNextSpot(List<Guid>[] shipTrack, int mySpot)
        {
            // The last spot has no next spot, so the answer is 0.
            if (mySpot == shipTrack.Length - 1)
                return 0;

            return shipTrack[mySpot + 1].Count;
        }

        private int numPlayersBehindMe(List<Guid>[] shipTrack, int mySpot)
        {
            // Plain count of the players on all lower spots.
            int numPlayers = 0;
            for (int i = mySpot - 1; i >= 0; i--)
            {
                numPlayers += shipTrack[i].Count;
            }
            return numPlayers;
        }

        private int weightedPlayersBehindMe(List<Guid>[] shipTrack, int mySpot)
        {
            // Each player behind is weighted by the spots in between: mySpot 3 with one player on
            // spot 2 and two on spot 0 gives 1·1 + 2·3 = 7.
            int numPlayers = 0;
            for (int i = mySpot - 1; i >= 0; i--)
            {
                numPlayers += shipTrack[i].Count * (mySpot - i);
            }
            return numPlayers;
        }

        ////Sorting Functions

        /// <summary>
        /// Create a list of corresponding zeros to the move list
        /// </summary>
        /// <param name="game"></param>
        /// <param name="player"></param>
        /// <param name="moveList"></param>
        /// <param name="sortList"></param>
        private void createSortScores(Game game, Player player, ref List<AIActionHolder> moveList, ref List<double> sortList)
        {
            foreach (AIActionHolder action in moveList)
            {
                sortList.Add(-1);
            }
        }

        private double sortScore(Game game, Player player, uint code)
        {
            double value = 0;
            return value;
        }


        /// <summary>
        /// Returns whether the time usage is beyond the threshold for starting a new iteration of search
        /// </summary>
        /// <param name="thresholdTime"></param>
        /// <returns></returns>
        private bool beyondThreshold(DateTime thresholdTime)
        {
            // Time mode compares the clock with the threshold time; node mode compares nodeCount
            // with thresholdFraction × nodesToThink.
            if (useTime)
                return DateTime.UtcNow > thresholdTime;
            else
                return nodeCount > nodesToThink * thresholdFraction;
        }

        /// <summary>
        /// Write the action, with some context from the game state, to the message manager for the GUI
        /// </summary>
        /// <param name="move"></param>
        /// <param name="stage"></param>
        /// <param name="player"></param>
        private void printMove(AIActionHolder move, STAGE stage, Player player)
        {
            aimm.DisplayAIThinking(moveString(move, stage, player));
        }

        public static string KnowledgeName(int id)
        {
            // Short labels for knowledge ids 1–26, used in search output; any other id throws.
            switch (id)
            {
                case 1: return "duplicate";
                case 2: return "worker/mine";
                case 3: return "2 silver/sale";
                case 4: return "worker/sale";
                case 5: return "adj goods/ship";
                case 6: return "buy central";
                case 7: return "1p/animal";
                case 8: return "worker +/-2";
                case 9: return "beige +/-1";
                case 10: return "blue green +/-1";
                case 11: return "cast yell gray +/-1";
                case 12: return "take +/-1";
                case 13: return "silver/take worker";
                case 14: return "4 workers";
                case 15: return "3p/goodType";
                case 16: return "4p/Warehouse";
                case 17: return "4p/Watchtower";
                case 18: return "4p/CarpentersWorkshop";
                case 19: return "4p/Church";
                case 20: return "4p/Market";
                case 21: return "4p/BoardingHouse";
                case 22: return "4p/Bank";
                case 23: return "4p/CityHall";
                case 24: return "4p/animalType";
                case 25: return "1p/good";
                case 26: return "2p/bonus";
                default: throw new Exception("Unknown");
            }
        }

        public static string TileName(int id)
        {
            // Maps a tile id to a label by ranges: 0–1 castle, 2–3 ship, 4–5 mine, 6–21 buildings
            // cycling through eight names, 22–47 knowledge 1–26, and 48 and up animal.
            if (id < 2)
                return "Castle";

            if (id < 4)
                return "Ship";

            if (id < 6)
                return "Mine";

            if (id < 22)
            {
                // (id − 6) % 8 repeats the eight building names, so 6 and 14 are both Warehouse.
                switch ((id - 6) % 8)
                {
                    case 0: return "Warehouse";
                    case 1: return "CarpentersWorkshop";
                    case 2: return "Church";
                    case 3: return "Market";
                    case 4: return "BoardingHouse";
                    case 5: return "Bank";
                    case 6: return "CityHall";
                    case 7: return "Watchtower";
                }
            }

            // Offset 21 maps id 22 to knowledge 1 and id 47 to knowledge 26.
            if (id < 48)
                return KnowledgeName(id - 21);

            return "Animal";
        }

        private string moveString(AIActionHolder actionHolder, STAGE stage, Player player)
        {
            // Formats a move for display by reading fixed positions of its Arguments object array,
            // which differ for each ActionIdentifier. An identifier not listed throws, and so does
            // an argument of the wrong type through the casts.
            string res = "";
            switch (actionHolder.ActionIdentifier)
            {
                case "EndTurn":
                case "TakeWorker":
                    res = actionHolder.ActionIdentifier;
                    break;

                case "RequestCompleteIntegerList":
                    // In the take-freely stage, the second entry of the list is read as a tile id.
                    if (stage == STAGE.TakeFreely)
                    {
                        res += "TakeFree: ";
                        res += TileName(((List<int>)(((object[])actionHolder.Arguments)[0]))[1]);
                    }
                    else
                    {
                        foreach (int index in (List<int>)(((object[])actionHolder.Arguments)[0]))
                            res += index + " ";
                    }
                    break;

                case "RequestMapChoiceAndPlaceCastle":
                    // Argument 0 chooses between the "Other" and "Base" map, and argument 1 is
                    // printed after "@".
                    res += (bool)(((object[])actionHolder.Arguments)[0]) ? "Other" : "Base";
                    res += "@" + (int)(((object[])actionHolder.Arguments)[1]);
                    break;

                case "RequestTakeTile":
                    res += "Take " + (int)(((object[])actionHolder.Arguments)[1])
                        + ":" + TileName((int)(((object[])actionHolder.Arguments)[2]));
                    break;

                case "RequestPlaceTile":
                    // Argument 1 is a storage slot, resolved through the player's storage to name
                    // the tile; argument 2 is printed as the position.
                    res += "Place " + TileName(player.TileIDsStorage[(int)(((object[])actionHolder.Arguments)[1])])
                            + "@" + (int)(((object[])actionHolder.Arguments)[2]);
                    break;

                case "RequestSellGoods":
                    res += "Sell";
                    break;

                case "BuyTile":
                    res += "Buy " + TileName((int)(((object[])actionHolder.Arguments)[0]));
                    break;

                case "RequestCompleteInteger":
                    res += (int)(((object[])actionHolder.Arguments)[0]);
                    break;

                default:
                    throw new Exception("Don't know ActionIdentifier: " + actionHolder.ActionIdentifier);
            }
            return res;
        }

        /// <summary>
        /// The struct that keeps track of the moves the AI will use to reply, and thinks it
        /// will continue with if move decays properly
        /// </summary>
        /// <param name="score"></param>
        /// <param name="moveChain"></param>
        /// <param name="depth"></param>
        /// <param name="stage"></param>
        /// <param name="player"></param>
        /// <returns></returns>
        private string moveChainString(int score, AIActionHolder[] moveChain, int depth, STAGE stage, Player player)
        {
            // Prints the score followed by moves 0 … depth of the chain, never more than four.
            string res = "Move evaluation: " + score + "  ";
            for (int i = 0; i <= depth && i < 4; i++)
            {
                res += moveString(moveChain[i], stage, player) + "  ";
            }
            return res;
        }

        /// <summary>
        /// Move to the killer list, which contains the most recent moves in the order they 
        /// were made; used to sort moves when too many aren't prioritized
        /// </summary>
        /// <param name="move"></param>
        private void updateKillers(AIActionHolder move)
        {
            // Keeps two killer slots per depth. Repeating either move bumps its counter; a new
            // move pushes slot 1 into slot 0 and takes slot 1 with a count of 1. Resign is never
            // stored.
            if (move.ActionIdentifier == "Resign")
                return;

            if (move == killerMove[1, currDepth])
                killerCounter[1, currDepth]++;
            else if (move == killerMove[0, currDepth])
                killerCounter[0, currDepth]++;
            else
            {
                killerMove[0, currDepth] = killerMove[1, currDepth];
                killerMove[1, currDepth] = move;
                killerCounter[1, currDepth] = 1;
            }
        }

        /// <summary>
        /// Used to register a different perspective of the game (e.g. looking from the perspective of
        /// being jailed vs being non-jailed) for the thrown dice of an opponent
        /// </summary>
        private void switchAlphaBeta()
        {
            // Negates the frame: window (a, b) becomes (−b, −a) and the score flips sign, so (100,
            // 300) becomes (−300, −100). SearchThroughMoves calls it before and after judging an
            // opponent's move, so the opponent maximizes the negated score, which minimizes the
            // thinking player's.
            int tempAlpha = alpha;
            alpha = -beta;
            beta = -tempAlpha;
            thinkingPlayerScore = -thinkingPlayerScore;
        }

        /// <summary>
        /// Double-list insert sorting code, applied to the hueristic evaluation and used to decide 
        /// which states to evaluate first
        /// </summary>
        /// <param name="moveList"></param>
        /// <param name="sortList"></param>
        private void DualListSort(ref List<AIActionHolder> moveList, ref List<double> sortList)
        {
            // Shell sort with gaps 301, 132, 57, 23, 10, 4 and 1. It orders sortList descending
            // and moves each move together with its sort value, so both lists must have equal
            // length. Equal values may change order.
            System.Diagnostics.Debug.Assert(moveList.Count == sortList.Count);

            int n = moveList.Count;
            int[] step = { 301, 132, 57, 23, 10, 4, 1 };

            for (int gap = 0; gap < 7; gap++)
            {
                int h = step[gap];

                for (int i = h; i < n; ++i)
                {
                    AIActionHolder move = moveList[i];
                    double sortValue = sortList[i];
                    int j = i;
                    for (; j >= h && sortList[j - h] < sortValue; j -= h)
                    {
                        moveList[j] = moveList[j - h];
                        sortList[j] = sortList[j - h];
                    }
                    moveList[j] = move;
                    sortList[j] = sortValue;
                }
            }
        }

        /// <summary>
        /// Given a player, stage, and about of description of the action to perform
        /// (i.e. which tile to place for a PlaceTileFreelyAction), create the move list that the
        /// player could do, sort the really good moves, and add evaluation scores
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="sortList"></param>
        /// <param name="stage"></param>
        /// <param name="depotIndex"></param>
        /// <param name="amountToIgnore"></param>
        /// <param name="optionalBoardId"></param>
        /// <param name="limited"></param>
        /// <param name="dieAmount"></param>
        /// <returns></returns>
        private List<AIActionHolder> sortedPlayerTurnMoves(Guid playerId, ref List<double> sortList, STAGE stage,
            int depotIndex, int amountToIgnore, int optionalBoardId, List<FieldColor> allowedColors, bool limited,
            int dieAmount)
        {
            // If the hash table has any entry for this position, its suggested move is decoded
            // into sortSuggMove; depth 0 accepts entries of any depth.
            if (hash.probe(gameCopy.GetZobrist().zobristKey, 0) >= 1) //key does not need to include depth left for the potentially suggested move
                sortSuggMove = gameCopy.GetZobrist().CodeToAction(gameCopy, hash.sugg[gameCopy.GetZobrist().zobristKey % hash.size]);

            // Separate principal-variation table, indexed by key modulo PV_size and checked
            // through a stored lock equal to the full key.
            if (hash.PV_lock[gameCopy.GetZobrist().zobristKey % Hash.PV_size] == gameCopy.GetZobrist().zobristKey)//key does not need to include depth left for the potentially suggested move
                sortPVMove = gameCopy.GetZobrist().CodeToAction(gameCopy, hash.PV_move[gameCopy.GetZobrist().zobristKey % Hash.PV_size]);

            // Moves come from the shared generator, which also applies the limiter.
            List<AIActionHolder> moveList = BaseBVBAI.GetAppropriateActions(playerId, gameCopy, stage, depotIndex, amountToIgnore,
                optionalBoardId, allowedColors, limited, dieAmount, limiter);

            // Ordered by the generator's Value, highest first, so the first move is tried first
            // and also serves as the fallback move. sortList receives an entry only when there are
            // fewer than two moves.
            if (moveList.Count > 1)
            {
                moveList.Sort(delegate(AIActionHolder x, AIActionHolder y)
                {
                    return y.Value.CompareTo(x.Value);
                });
            }
            else
            {
                sortList.Add(-99);
            }

            return moveList;
        }        

        /// <summary>
        /// Write board state evaluation data to a CSV file for TreeStrap
        /// </summary>
        /// <param name="game"></param>
        /// <param name="player"></param>
        private void RegionStats(Game game, Player player)
        {
            // Appends one CSV line per call: player seat, turns left, then color, size and filled
            // count for each region of the player.
            StringBuilder sb = new StringBuilder();
            sb.Append(String.Format("{0},{1},", game.PlayerGuidsSorted.IndexOf(player.Id), 25 - game.CurrentPhaseIndex * 5 - game.CurrentRoundIndex));
            foreach (Region region in player.Map.Regions.Values)
            {
                sb.Append(String.Format("{0},{1},{2},", (int)region.Color, region.RegionSize, region.NumberCompleted));
            }
            sb.Append("\n");
            File.AppendAllText(@"..\..\..\..\Logic\Games\garvoVo.Logic.BVB\AI\stats.csv", sb.ToString());
        }

        public void TreeStrap(int delta, int currentScore)
        {
            // Records currentScore, the static evaluation taken before the search.
            treeStrapCurrentScores.Add(currentScore);
        }

        /// <summary>
        /// Define and run a tree search to produce move forecasts, then act it out on the game.
        /// Evaluates moves even if they're from the AI's control, and assumes their choices are
        /// the most likely outcome as far these engines are capable
        /// </summary>
        /// <param name="game"></param>
        /// <param name="messageManager"></param>
        /// <param name="playerId"></param>
        /// <param name="stage"></param>
        /// <param name="depotIndex"></param>
        /// <param name="amountToIgnore"></param>
        /// <param name="optionalBoardId"></param>
        /// <param name="allowedColors"></param>
        /// <param name="limited"></param>
        /// <param name="dieAmount"></param>
        public void TreeSearch(Game game, IBVBMessageManager messageManager, Guid playerId, STAGE stage,
                                int depotIndex, int amountToIgnore, int optionalBoardId, List<FieldColor> allowedColors, bool limited, int dieAmount)
        {
            // Outer entry when called on the real game: clone it, search the clone, then play the
            // chosen move for real. Calls on the clone, with Copy set, take the internal-node
            // branch instead.
            if (!game.Copy)
            {
                #region root body
                // gameOriginal keeps an untouched copy, and gameCopy is the one the search changes
                // and undoes. The real game is changed only by the final CallActualAction.
                gameOriginal = new Game(game);
                gameCopy = new Game(gameOriginal);

                // The copy is told that the asked player is to move, whatever its current player
                // was.
                thinkingPlayer = gameCopy.CurrentPlayer = playerId;
                thinkingIndex = game.PlayerGuidsSorted.IndexOf(thinkingPlayer);
                // Reachable fields are recomputed from filled fields for every player once a phase
                // has begun; control.Map is dereferenced here, so this step is skipped during
                // setup.
                if (gameCopy.CurrentPhaseIndex >= 0) //no need to recalc until start of new turn
                {
                    foreach (Player control in gameCopy.Players.Values)
                    {
                        control.Map.ReachableFieldBB = new BB7x7(BB7x7.NeighboringEmpty(control.Map.FilledFields));
                    }
                }

                // Zero budget: no search runs, and the first generated move (highest Value) is
                // played. If that move is Resign, the limiter is replaced and the moves
                // regenerated once. && binds before ||, so each budget is tested only in its own
                // mode.
                if (useTime && secondsThinkingTime == 0 || !useTime && nodesToThink == 0)
                {
                    killerMove[0, 0] = new AIActionHolder();
                    killerMove[1, 0] = new AIActionHolder();
                    killerCounter[0, 0] = killerCounter[1, 0] = 0;

                    List<double> sortList = new List<double>();
                    List<AIActionHolder> moveList = sortedPlayerTurnMoves(playerId, ref sortList, stage, depotIndex, amountToIgnore, optionalBoardId,
                        allowedColors, limited, dieAmount);

                    if (moveList[0].ActionIdentifier == "Resign")
                    {
                        limiter = new ActionLimiter();
                        sortList.Clear();
                        moveList = sortedPlayerTurnMoves(playerId, ref sortList, stage, depotIndex, amountToIgnore, optionalBoardId,
                            allowedColors, limited, dieAmount);
                    }

                    AIActionHolder bestMove = moveList[0];
                    // A move that neither ends the turn nor places the castle means the same
                    // player acts again, so the next call halves its budget.
                    continuationTurn = (bestMove.ActionIdentifier != "EndTurn" && bestMove.ActionIdentifier != "RequestMapChoiceAndPlaceCastle");

                    limiter.Update(game, bestMove, playerId);
                    BaseBVBAI.CallActualAction(playerId, bestMove, messageManager);

                    return;
                }

                // Message manager for the search. Its Ai and game fields point back to this AI and
                // to gameCopy, and it is what CallActualAction receives during the search.
                aimm = new AIMessageManager();
                aimm.Ai = this;
                aimm.game = gameCopy;
                #endregion root body

                aimm.Verbose = superDebug;

                // Halved for a continuation turn and doubled back after the search: Hard then
                // thinks 3 s with a 1.8 s threshold, and Medium 10000 nodes.
                if (continuationTurn)
                {
                    secondsThinkingTime *= 0.5;
                    nodesToThink /= 2;
                }

                #region root
                timeStart = DateTime.UtcNow;
                timeEnd = timeStart.AddSeconds(secondsThinkingTime);
                thresholdTime = timeStart.AddSeconds(secondsThinkingTime * thresholdFraction);

                // The mine weight used when CurrentPhaseIndex is 4 is forced to 100 before every
                // search, overriding the loaded table.
                aiParameters[aiPersonality][(int)AI_PARAMETER.MINE_PHASE_A + 4] = 100;

                // Static evaluation before searching, kept for TreeStrap; 0 during setup.
                int guess = 0;
                if (game.CurrentPhaseIndex >= 0)
                {
                    guess = EvaluateGame();
                }

                //prepare search on "main" variation
                int delta = -INF;
                int score = -INF;
                deepest = 0;

                #region iteratively run increasingly sophisticated searchs         
                // Score of the last completed iteration. It becomes the result when an iteration
                // falls outside the window or is cut by time.
                int failLowPV = -INF;                

                // delta stays INF, so every accepted iteration resets the window to (−INF, INF)
                // instead of narrowing it around the score.
                delta = INF;
                // Indexed by currDepth, with room for 80 levels.
                bestMoveChain = new AIActionHolder[80]; //{ how long we expect the optimal move chains are)
                priorMoveChain = new AIActionHolder[80];

                killerMove[0, 0] = new AIActionHolder();
                killerMove[1, 0] = new AIActionHolder();
                killerCounter[0, 0] = killerCounter[1, 0] = 0;

                debugMode = false;

                alpha = -INF;
                beta = INF;

                nodeCount = 0;

                workerPenalty = 0;

                reducedTimes = reducedFail = reducedRecover = 0;

                // Easy and Medium run one iteration. Hard may run as many as there are players
                // from this one's position in PlayerOrder to the last; seat 1 of 4 allows 3.
                int maxIter = 1;
                if (difficultyLevel == DIFFICULTY_LEVEL.Hard)
                {
                    maxIter = gameCopy.PlayerGuidsSorted.Count - gameCopy.PlayerOrder.IndexOf(playerId);
                }

                // The first iteration always runs; later ones need iterations left, no timeout and
                // the threshold not yet passed. The iteration number becomes depthLeft, which
                // counts turn-ending moves.
                for (int iterativeDepthFullActions = 1;
                        iterativeDepthFullActions <= 1 || iterativeDepthFullActions <= maxIter
                            && !timeDone && !beyondThreshold(thresholdTime);
                        iterativeDepthFullActions++)
                {
                    //Score and delta are needed to decide how far off the PV is from the calculated value
                    //They are not trustworthy for low-depth (depth 1, 2) results
                    int saveAlpha = alpha;
                    int saveBeta = beta;

                    //Start next depth search
                    currDepth = 0;
                    // Cleared per iteration. It is set by the budget check or by a single legal
                    // move at the root.
                    timeDone = false;
                    depthLeft = iterativeDepthFullActions;

                    // Re-enters with gameCopy, whose Copy flag leads to the internal-node branch.
                    // The result comes back in thinkingPlayerScore and bestMoveChain.
                    TreeSearch(gameCopy, aimm, playerId, stage, depotIndex, amountToIgnore, optionalBoardId, allowedColors,
                        limited, dieAmount);

                    if (timeDone)
                    {
                        // No iteration has completed yet, so whatever the partial search put in
                        // bestMoveChain[0] is kept.
                        if (deepest == 0)
                        {
                            deepest = 1;
                            break;
                        }
                        // Otherwise the last completed principal variation and its score are used.
                        for (int i = 0; i < deepest; i++)
                        {
                            bestMoveChain[i] = priorMoveChain[i];
                        }
                        score = failLowPV;
                        break;
                    }

                    // Leaf values are clamped to ±WIN, so ±INF here means no move was scored.
                    if (Math.Abs(thinkingPlayerScore) >= INF)
                        throw new Exception("Something went wrong with search");
                    score = thinkingPlayerScore;

                    alpha = saveAlpha;
                    beta = saveBeta;

                    aimm.RequestAIResumeContinuing();

                    // Outside the window: the previous variation and score are restored, the
                    // failed bound is opened to infinity, and stepping the loop counter back
                    // repeats the same depth.
                    if (score <= alpha) //***************FAIL-LOW**************
                    {//Can't happen due to fail-low or hash table; takes a move only if repetition rule is under or negative evaluation without engine
                     //thought walking into a "sure win"
                        {
                            if (debugMode)
                                aimm.DisplayAIThinking("fail low");
                            score = failLowPV;
                            alpha = -INF;
                            for (int i = 0; i < iterativeDepthFullActions; i++)
                                bestMoveChain[i] = priorMoveChain[i];
                        }

                        iterativeDepthFullActions--;
                    }
                    else if (score >= beta) //***********FAIL-HIGH***************
                    {
                        if (debugMode)
                            aimm.DisplayAIThinking("fail high");
                        score = failLowPV;
                        beta = INF;

                        for (int i = 0; i < iterativeDepthFullActions; i++)
                            bestMoveChain[i] = priorMoveChain[i];

                        iterativeDepthFullActions--;
                    }
                    else //**********NORMAL**********
                    {
                        // Inside the window: this depth is accepted and becomes the fallback for
                        // later iterations.
                        deepest = iterativeDepthFullActions;

                        if (display)
                        {
                            if (bestMoveChain[0].ActionIdentifier == null)
                            {
                                throw new Exception("No move found!");
                            }
                            double time = (DateTime.UtcNow - timeStart).TotalSeconds;
                            string display = "Depth " + iterativeDepthFullActions + ": " + time + " sec " +
                                nodeCount + " nodes (" + nodeCount / time + " node/sec) ";
                            display += moveChainString(score, bestMoveChain, 0, stage, game.Players[thinkingPlayer]);
                            aimm.DisplayAIThinking(display);
                        }

                        failLowPV = score;
                        if (delta == INF)
                        {
                            alpha = -INF;
                            beta = INF;
                        }
                        else
                        {
                            alpha = Math.Max(-INF, score - delta);
                            beta = Math.Min(INF, score + delta);
                        }

                        //Record the principal variation
                        for (int i = 0; i < iterativeDepthFullActions && i < 4; i++)
                            priorMoveChain[i] = bestMoveChain[i];
                    }
                }
                #endregion

                // Every search must leave a move at depth 0.
                if (bestMoveChain[0].ActionIdentifier == null)
                {
                    throw new Exception("No move found!");
                }

                // Resign is never played; the top generated move replaces it.
                if (bestMoveChain[0].ActionIdentifier == "Resign")
                {
                    List<double> sortList = new List<double>();
                    List<AIActionHolder> moveList = sortedPlayerTurnMoves(playerId, ref sortList, stage, depotIndex, amountToIgnore, optionalBoardId,
                        allowedColors, limited, dieAmount);
                    bestMoveChain[0] = moveList[0];
                }

                if (display)
                {
                    double time = (DateTime.UtcNow - timeStart).TotalSeconds;
                    aimm.DisplayAIThinking(" Final: " + nodeCount + " nodes (" + nodeCount / time + " node/sec) "
                                              + moveChainString(score, bestMoveChain, 0, stage, game.Players[thinkingPlayer]));
                }
                #endregion root

                if (continuationTurn)
                {
                    secondsThinkingTime *= 2;
                    nodesToThink *= 2;
                }

                // When the chosen move is EndTurn, every unfinished region of the player is logged
                // with its absolute round and a category. Started regions use their openings, and
                // untouched ones use 7 + growth distance; an untouched region farther than six
                // steps keeps its size.
                if (bestMoveChain[0].ActionIdentifier == "EndTurn")
                {
                    if (game.CurrentRoundIndex < 5 || game.CurrentPhaseIndex < 4)
                    {
                        int roundIndex = 0;
                        if (game.CurrentPhaseIndex >= 0)
                        {
                            // Absolute round 0–24, e.g. phase 2 round 3 gives 13; it is 0 during
                            // setup.
                            roundIndex = (5 * game.CurrentPhaseIndex + game.CurrentRoundIndex);
                        }
                        foreach (KeyValuePair<int, Region> pair in game.Players[playerId].Map.Regions)
                        {
                            int regionOpenings = pair.Value.RegionSize - pair.Value.NumberCompleted;
                            if (regionOpenings == 0)
                            {
                                continue;
                            }
                            if (pair.Value.NumberCompleted == 0)
                            {
                                ulong currOpen = game.Players[playerId].Map.ReachableFieldBB.bb;
                                for (int i = 0; i < 6; i++)
                                {
                                    if ((currOpen & pair.Value.LocationsBitBoard.bb) != 0)
                                    {
                                        regionOpenings = 7 + i;
                                        break;
                                    }
                                    currOpen |= BB7x7.NeighboringEmpty(new BB7x7(currOpen));
                                }
                            }
                            regionStatisticsByRound.Add(new int[] { pair.Key, roundIndex, regionOpenings }); //hashes remain constant across Games, but region ID refers to the local region
                        }
                    }
                }
                // Training records only player-turn searches in which the first two dice are both
                // still available.
                if (stage == STAGE.PlayerTurn && game.Players[playerId].DiceAvailable[0] && game.Players[playerId].DiceAvailable[1]
                        && training)
                {
                    TreeStrap(score - guess, guess);
                }

                continuationTurn = (bestMoveChain[0].ActionIdentifier != "EndTurn"
                                    && bestMoveChain[0].ActionIdentifier != "RequestMapChoiceAndPlaceCastle");
                AIActionHolder chosenMove = bestMoveChain[0];

                // The limiter is updated against the real game before the action goes out through
                // the caller's message manager.
                limiter.Update(game, chosenMove, playerId);
                BaseBVBAI.CallActualAction(playerId, chosenMove, messageManager);

                return;
            }

            #region internal node
            else
            {//call has come from an AI Action
                #region hash table starup
                // The hash probe answers HASH_BETA for a stored lower bound, HASH_ALPHA for an
                // upper bound and HASH_EXACT for an exact score. Any other answer falls through to
                // a normal search.
                ushort ret = hash.probe(gameCopy.GetZobrist().zobristKey, depthLeft);
                // Table values are negated when the side to move is not the thinking player.
                switch (ret)
                {
                    case Hash.HASH_BETA:
                        {
                            short mem_value = hash.value[gameCopy.GetZobrist().zobristKey % hash.size];
                            if (thinkingPlayer != gameCopy.CurrentPlayer) mem_value *= -1;
                            // A lower bound that already reaches beta cuts off without searching.
                            if (mem_value >= beta)
                            {
                                if (debugMode)
                                    aimm.DisplayAIThinking("Hash Beta\n");
                                thinkingPlayerScore = mem_value;
                                return;
                            }
                            break;
                        }
                    case Hash.HASH_ALPHA:
                        {
                            short mem_value = hash.value[gameCopy.GetZobrist().zobristKey % hash.size];
                            if (thinkingPlayer != gameCopy.CurrentPlayer) mem_value *= -1;
                            // An upper bound at or below alpha cannot improve the window, so the
                            // node returns it.
                            if (mem_value <= alpha)
                            {
                                if (debugMode)
                                    aimm.DisplayAIThinking("Hash Alpha\n");
                                thinkingPlayerScore = mem_value;
                                return;
                            }
                            break;
                        }
                    case Hash.HASH_EXACT:
                        {
                            short mem_value = hash.value[gameCopy.GetZobrist().zobristKey % hash.size];
                            if (thinkingPlayer != gameCopy.CurrentPlayer) mem_value *= -1;
                            if (debugMode)
                                aimm.DisplayAIThinking("Hash Exact\n");
                            // An exact entry ends the node: it sets alpha and the score, and puts
                            // the stored move into the chain at this depth.
                            alpha = thinkingPlayerScore = mem_value;
                            bestMoveChain[currDepth] = gameCopy.GetZobrist().CodeToAction(gameCopy, hash.sugg[gameCopy.GetZobrist().zobristKey % hash.size]);
                            return;
                        }
                    default: break;
                }
                #endregion

                #region check failure/leaf
                // Leaf: no turn-ending moves left to search, or out of budget. A timed-out leaf
                // keeps the score that the budget check set.
                if (timeDone || depthLeft <= 0)
                {
                    if (!timeDone)
                    {
                        thinkingPlayerScore = EvaluateGame();
                    }

                    aimm.RequestAIStopContinuing();

                    return;
                }
                #endregion

                #region iteration setup
                // Children report through thinkingPlayerScore, so it starts at −INF.
                thinkingPlayerScore = -INF;

                List<AIActionHolder> moveList = new List<AIActionHolder>();
                List<double> sortList = new List<double>();
                moveList = sortedPlayerTurnMoves(game.CurrentPlayer, ref sortList, stage, depotIndex, amountToIgnore, optionalBoardId,
                    allowedColors, limited, dieAmount);

                // A single legal move at the root needs no search: it is taken, and timeDone ends
                // the deepening loop.
                if (moveList.Count == 1 && currDepth == 0)
                {
                    timeDone = true;
                    bestMoveChain[0] = moveList[0];
                    return;
                }                

                // Plays, scores and undoes every move, updating alpha, beta, thinkingPlayerScore
                // and bestMoveChain.
                SearchThroughMoves(moveList, sortList, stage);
                #endregion iteration setup

                aimm.RequestAIStopContinuing();

                if (timeDone && currDepth == 0)
                {
                    // Time ran out before any move was scored, so the first move is used with a
                    // low score.
                    if (bestMoveChain[0] == null || bestMoveChain[0].ActionIdentifier == null)
                    {
                        thinkingPlayerScore = -9999;
                        bestMoveChain[0] = moveList[0];
                    }
                }

                if (currDepth == 0 && depthLeft > 0 && bestMoveChain[0].ActionIdentifier == null)
                {
                    throw new Exception("Search error");
                }

                if (gameCopy.CurrentPlayer == thinkingPlayer) //we're trying to maximize the thinking player, so take the opponent's worst value they could do if it's their move
                    thinkingPlayerScore = Math.Max(alpha, thinkingPlayerScore);
                else
                    thinkingPlayerScore = Math.Min(beta, thinkingPlayerScore);
            }
            #endregion
        }

        /// <summary>
        /// The main loop of the search; given the moves, call them, call the search routine, and evaluate the results
        /// </summary>
        /// <param name="moveList"></param>
        /// <param name="sortList"></param>
        /// <param name="stage"></param>
        private void SearchThroughMoves(List<AIActionHolder> moveList, List<double> sortList, STAGE stage)
        {
            // record_type starts as HASH_ALPHA, an upper bound, and becomes HASH_EXACT once a move
            // raises alpha.
            ushort record_type = Hash.HASH_ALPHA;
            // Tries each move of this node in order on gameCopy: it plays the move, searches below
            // it and fully undoes it. It then checks that the undo restored the mover's state,
            // keeps the best score, cuts off at beta and finally stores the node in the hash
            // table. Before the loop, the killer slots at depth 0 are emptied and the counters one
            // level deeper are zeroed.
            killerMove[0, 0] = new AIActionHolder();
            killerMove[1, 0] = new AIActionHolder();
            killerCounter[0, currDepth + 1] = killerCounter[1, currDepth + 1] = 0;

            #region confirm copies
            // Snapshot of the mover's and the shared game state. After every undo each value is
            // compared again, and any difference throws.
            Guid firstPlayer = gameCopy.CurrentPlayer;

            ulong beforeSearch = gameCopy.GetZobrist().zobristKey;
            int beforeSearchDepthLeft = depthLeft;
            int firstPlayerWorkers = gameCopy.Players[firstPlayer].Workers;
            int firstPlayerSilver = gameCopy.Players[firstPlayer].Silverlings;
            bool firstPlayerUsedSilverlings = gameCopy.Players[firstPlayer].UsedSilverlings;
            int firstPlayerQueueSize = gameCopy.RoundDescription.EnqueuedActions.Count;
            int firstDiceSize = gameCopy.Players[firstPlayer].Dice.Length;
            int[] firstDice = new int[firstDiceSize];
            for (int i = 0; i < firstDiceSize; i++)
                firstDice[i] = gameCopy.Players[firstPlayer].Dice[i];

            int firstAwaitingCount = gameCopy.AwaitingInputFromPlayers.Count;
            int firstEndTurnCount = gameCopy.AwaitingEndTurnFromPlayers.Count;
            ActionType firstAction = ActionType.Continue;
            // A value copy of the limiter, restored after each move.
            ActionLimiter firstLimiter = new ActionLimiter();
            firstLimiter.ValueCopy(limiter);
            double firstPlayerScore = gameCopy.Players[firstPlayer].Score;
            if (gameCopy.RoundDescription.ActionToComplete != null)
                firstAction = gameCopy.RoundDescription.ActionToComplete.Type;
            int[] firstTradeGoods = new int[3];
            int[] firstTradeAmounts = new int[3];
            for (int i = 0; i < 3; i++)
            {
                firstTradeGoods[i] = gameCopy.Players[firstPlayer].TradegoodsTypes[i];
                firstTradeAmounts[i] = gameCopy.Players[firstPlayer].TradegoodsAmounts[i];
            }
            int[,] firstGoodCenter = new int[6, 6];
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                    firstGoodCenter[i, j] = gameCopy.GoodsDepots[i, j];
            }
            int firstTakeDepot = -1;
            bool firstTakeLimited = false;
            // A pending take-goods action's previous depot and limited flag are kept, so the
            // action can be rebuilt after the undo.
            if (stage == STAGE.TakeGoods)
            {
                firstTakeDepot = ((TakeGoodsAction)gameCopy.RoundDescription.ActionToComplete).PreviousDepot;
                firstTakeLimited = ((TakeGoodsAction)gameCopy.RoundDescription.ActionToComplete).Limited;
            }
            #endregion confirm copies

            #region search loop
            AIActionHolder newBestMove = new AIActionHolder();
            int newBestMoveScore = -INF;

            // A window wider than one point keeps the full window for each move; otherwise each
            // move is searched with the null window (alpha, alpha + 1). Raising alpha sets isPVS
            // for the rest of the loop.
            bool isPVS = beta > alpha + 1;
            for (int i = 0; i < moveList.Count && !timeDone; i++)
            {
                nodeCount++;

                #region undo copied state ends search earlier than it should
                // The budget is checked every 2048 moves (nodeCount 2048, 4096 …), and only once
                // an iteration has completed or 20000 nodes have passed.
                if ((nodeCount & 2047) == 0) //Expensive call
                {
                    //Don't call optimize before some tree search has completed to make deepest greater than 0
                    //And don't timesave? if it's been so few nodes that it's effectively zero seconds of compute time
                    if (deepest >= 1 || nodeCount > 20000)
                    {
                        if (useTime)
                        {
                            if (DateTime.UtcNow > timeEnd)
                            {
                                timeDone = true;
                                thinkingPlayerScore = thinkingPlayer == firstPlayer ? alpha : -beta; //{the value at this node is unreliable, so set it to alpha below no matter what)
                                //and use the score at the parent node, since * any higher value would include this one* and it's not reliable enough to guarantee being best)
                                aimm.RequestAIStopContinuing();
                                return;
                            }
                        }
                        else
                        {
                            if (nodeCount > nodesToThink)
                            {
                                timeDone = true;
                                thinkingPlayerScore = thinkingPlayer == firstPlayer ? alpha : -beta; //{the value at this node is unreliable, so set it to alpha below no matter what)
                                //and use the score at the parent node, since * any higher value would include this one* and it's not reliable enough to guarantee being best)
                                aimm.RequestAIStopContinuing();
                                return;
                            }
                        }
                    }
                }
                #endregion undo copied state ends search earlier than it should

                AIActionHolder move = moveList[i];
                // localReduction stays 0 here, so the reduction arithmetic below adds and removes
                // nothing.
                int localReduction = 0;

                if (superDebug)
                {
                    for (int depth = 0; depth < currDepth; depth++)
                        Console.Write(" ");
                    Console.Write("doing move ");
                    printMove(move, stage, gameCopy.Players[firstPlayer]);
                    Console.WriteLine(" at depth {0}, ({1} of {2})", currDepth, i, moveList.Count);
                }

                #region action and tree search body
                int undoCountBefore = gameCopy.UndoActionsBase.Count;
                int saveAlpha = alpha;
                int saveBeta = beta;

                // Resign is scored, not played: a loss if the thinking player would resign, a win
                // if an opponent would.
                if (move.ActionIdentifier == "Resign") //Don't do this
                {
                    if (thinkingPlayer == firstPlayer)
                    {
                        thinkingPlayerScore = -WIN;
                    }
                    else
                    {
                        thinkingPlayerScore = +WIN;
                    }
                }
                else //action is viable to evaluate
                {                   
                    // The limiter sees the move before it is played; the snapshot puts it back
                    // afterwards.
                    limiter.Update(gameCopy, move, firstPlayer);
                    
                    #region modify depth left and workerPenalty
                    currDepth++;
                    // Only turn-ending moves use up depth. The decrement is undone after the undo,
                    // so depthLeft matches beforeSearchDepthLeft again.
                    if (move.ActionIdentifier == "EndTurn" || move.ActionIdentifier == "RequestMapChoiceAndPlaceCastle")
                    {
                        depthLeft--;
                    }
                    depthLeft -= localReduction;

                    // TakeWorker adds WORKER_PENALTY for the thinking player, or subtracts it for
                    // an opponent, while its subtree is searched.
                    if (move.ActionIdentifier == "TakeWorker") //incentive to take second worker (equal cost for the first worker taken in a round)
                        workerPenalty += (int)(thinkingPlayer == firstPlayer ? aiParameters[aiPersonality][(int)AI_PARAMETER.WORKER_PENALTY] : -aiParameters[aiPersonality][(int)AI_PARAMETER.WORKER_PENALTY]);

                    #endregion modify depth left and workerPenalty

                    #region null window search

                    if (!isPVS)
                        beta = alpha + 1;

                    if (debugMode)
                        alpha = -INF;


                    // A turn-ending move with no depth left is scored statically without being
                    // played. Every other move is played on gameCopy through aimm, which drives
                    // the next level of the search.
                    if (depthLeft <= 0 && move.ActionIdentifier == "EndTurn")
                    {
                        thinkingPlayerScore = EvaluateGame();
                        aimm.RequestAIStopContinuing();
                    }
                    else
                    {                        
                        BaseBVBAI.CallActualAction(firstPlayer, move, aimm);
                    }

                    if (superDebug) aimm.PrintPlayerBoardAndStats(gameCopy, gameCopy.Players[gameCopy.CurrentPlayer]);

                    if (move.ActionIdentifier == "TakeWorker") // undo workerPenalty
                        workerPenalty -= (int)(thinkingPlayer == firstPlayer ? aiParameters[aiPersonality][(int)AI_PARAMETER.WORKER_PENALTY] : -aiParameters[aiPersonality][(int)AI_PARAMETER.WORKER_PENALTY]);
                    #endregion null window search

                    // If the game ended, or this is the initial castle choice, the static
                    // evaluation replaces the child's score.
                    if (gameCopy.MetaGameInfos.GameEnded || stage == STAGE.InitialCastle)
                    {//If game ends midway through the search, just end
                        thinkingPlayerScore = EvaluateGame();
                    }
                    else
                    {
                        if (gameCopy.MetaGameInfos.GameEnded)
                            thinkingPlayerScore = EvaluateGame();

                        // Restores the window the child overwrote before comparing.
                        alpha = saveAlpha;
                        beta = saveBeta;

                        //control the depth of future searches, spending less time on locally poor-performing moves;
                        //a null-window or reduced search that beats alpha is re-searched with the full window
                        if (thinkingPlayer == firstPlayer ? thinkingPlayerScore > alpha : thinkingPlayerScore < -beta)
                        {
                            if (!isPVS || localReduction > 0)
                            {
                                reducedFail++;
                                //Re-search by unwinding things to where we unwind in the next loop for regular use,
                                //calling the right action, putting the values back right afterwards, and saving the score
                                if (localReduction > 0 || beta > alpha + 1)
                                {
                                    depthLeft += localReduction;
                                    while (gameCopy.UndoActionsBase.Count > undoCountBefore)
                                    {
                                        ActionController.DoFollowupUndo(gameCopy, gameCopy.Players[gameCopy.CurrentPlayer], aimm);
                                    }
                                    aimm.RequestAIResumeContinuing();
                                    alpha = saveAlpha;
                                    beta = saveBeta;
                                    BaseBVBAI.CallActualAction(firstPlayer, move, aimm);
                                    alpha = saveAlpha;
                                    beta = saveBeta;
                                    depthLeft -= localReduction;

                                    if (!(thinkingPlayer == firstPlayer ? thinkingPlayerScore > alpha : thinkingPlayerScore < -beta))
                                    {
                                        reducedRecover++;
                                    }
                                }
                            }
                        }
                    }
                    
                    if (superDebug)
                    {
                        Console.Write("Undoing move ");
                        printMove(move, stage, gameCopy.Players[firstPlayer]);
                        Console.WriteLine(" at depth {0}, ({1} of {2})", currDepth - 1, i, moveList.Count);
                    }
                    #region undo move
                    // Pops every undo entry the move pushed, bringing the undo stack back to its
                    // size before the move.
                    while (gameCopy.UndoActionsBase.Count > undoCountBefore)
                    {
                        ActionController.DoFollowupUndo(gameCopy, gameCopy.Players[gameCopy.CurrentPlayer], aimm);
                    }
                    //continue searching; setPhase undo depends on in-progress state
                    switch (stage)
                    {
                        // For the free stages, the mover goes back among players awaiting input,
                        // leaves the end-of-turn list, and gets a fresh pending action of the
                        // stage's type. Take-goods is rebuilt with its saved depot and limit,
                        // castle bonus and ignore-goods get fresh actions, and other stages clear
                        // the round description.
                        case STAGE.PlaceFreely:
                        case STAGE.SellFreely:
                        case STAGE.TakeFreely:
                            if (!gameCopy.AwaitingInputFromPlayers.Contains(firstPlayer)) gameCopy.AwaitingInputFromPlayers.Add(firstPlayer);
                            if (gameCopy.AwaitingEndTurnFromPlayers.Contains(firstPlayer)) gameCopy.AwaitingEndTurnFromPlayers.Remove(firstPlayer);
                            switch (stage)
                            {
                                case STAGE.PlaceFreely:
                                    gameCopy.RoundDescription.ActionToComplete = new PlaceTileFreelyAction();
                                    break;
                                case STAGE.SellFreely:
                                    gameCopy.RoundDescription.ActionToComplete = new SellGoodsFreelyAction();
                                    break;
                                case STAGE.TakeFreely:
                                    gameCopy.RoundDescription.ActionToComplete = new TakeTileFreelyAction();
                                    break;
                            }
                            break;
                        case STAGE.TakeGoods:
                            gameCopy.RoundDescription.ActionToComplete = new TakeGoodsAction { PreviousDepot = firstTakeDepot, Limited = firstTakeLimited };
                            break;
                        case STAGE.CastleBonus:
                            gameCopy.RoundDescription.ActionToComplete = new CastleAction();
                            break;
                        case STAGE.IgnoreGoods:
                            gameCopy.RoundDescription.ActionToComplete = new SelectGoodsToIgnoreAction();
                            break;
                        default:
                            gameCopy.RoundDescription.Clear();
                            break;
                    }

                    // Resumes aimm after the child search asked it to stop, so the next sibling
                    // can run.
                    aimm.RequestAIResumeContinuing();

                    if (move.ActionIdentifier == "EndTurn" || move.ActionIdentifier == "RequestMapChoiceAndPlaceCastle")
                    {
                        depthLeft++;
                    }
                    depthLeft += localReduction;
                    // Restores the limiter snapshot and undoes the depth changes made before the
                    // move.
                    limiter.ValueCopy(firstLimiter);
                    currDepth--;
                    #endregion undo move
                }                

                #region confirm undo
                // Undo check: each saved value must match again, and the thrown message names no
                // field, only that a value differs.
                if (firstPlayer != gameCopy.CurrentPlayer)
                    throw new Exception("Something wrong with undo");

                if (firstPlayerWorkers != gameCopy.Players[firstPlayer].Workers
                    || firstDiceSize != gameCopy.Players[firstPlayer].Dice.Length)
                    throw new Exception("Something wrong with undo");

                if (firstPlayerSilver != gameCopy.Players[firstPlayer].Silverlings
                    || firstPlayerUsedSilverlings != gameCopy.Players[firstPlayer].UsedSilverlings)
                    throw new Exception("Something wrong with undo");

                if (gameCopy.AwaitingInputFromPlayers.Count != firstAwaitingCount
                    || gameCopy.AwaitingEndTurnFromPlayers.Count != firstEndTurnCount)
                    throw new Exception("Something wrong with undo");
                if (!gameCopy.AwaitingInputFromPlayers.Contains(firstPlayer)
                    && !gameCopy.AwaitingEndTurnFromPlayers.Contains(firstPlayer))
                    throw new Exception("Something wrong with undo");

                if (gameCopy.Players[firstPlayer].Score != firstPlayerScore || firstPlayerQueueSize != gameCopy.RoundDescription.EnqueuedActions.Count)
                    throw new Exception("Something wrong with undo");

                for (int i2 = 0; i2 < firstDiceSize; i2++)
                {
                    if (firstDice[i2] != gameCopy.Players[firstPlayer].Dice[i2])
                        throw new Exception("Something wrong with undo");
                }
                if (gameCopy.RoundDescription.ActionToComplete == null)
                {
                    if (firstAction != ActionType.Continue)
                        throw new Exception("Something wrong with undo");
                }
                else
                {
                    if (firstAction != gameCopy.RoundDescription.ActionToComplete.Type)
                        throw new Exception("Something wrong with undo");
                }

                for (int i2 = 0; i2 < 3; i2++)
                {
                    if (firstTradeGoods[i2] != gameCopy.Players[firstPlayer].TradegoodsTypes[i2])
                        throw new Exception("Something wrong with undo");
                    if (firstTradeAmounts[i2] != gameCopy.Players[firstPlayer].TradegoodsAmounts[i2])
                        throw new Exception("Something wrong with undo");
                }

                for (int i2 = 0; i2 < 6; i2++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        if (firstGoodCenter[i2, j] != gameCopy.GoodsDepots[i2, j])
                            throw new Exception("Something wrong with undo");
                    }
                }

                if (depthLeft != beforeSearchDepthLeft)
                    throw new Exception("What?");
                // A Zobrist mismatch of exactly zobristLastRound is reported separately from any
                // other difference.
                if (gameCopy.GetZobrist().zobristKey != beforeSearch)
                    if ((gameCopy.GetZobrist().zobristKey ^ gameCopy.GetZobrist().zobristLastRound) == beforeSearch)
                        throw new Exception("Last turn");
                    else
                        throw new Exception("Wasn't end turn");

                if (superDebug) aimm.PrintPlayerBoardAndStats(gameCopy, gameCopy.Players[gameCopy.CurrentPlayer]);
                #endregion confirm undo

                //const level status
                if (debugMode && currDepth == 0)
                {
                    string nextDisplay = "";
                    for (int currd = 0; currd < currDepth; currd++)
                        nextDisplay += "   ";
                    nextDisplay += i + " " + moveString(move, stage, gameCopy.Players[firstPlayer]) + " " + thinkingPlayerScore;
                    if (firstPlayer != thinkingPlayer)
                        nextDisplay += "*";
                    nextDisplay += " " + alpha + " " + beta + "  DL: " + depthLeft;
                    aimm.DisplayAIThinking(nextDisplay);
                }
                #endregion action and tree search body

                // For an opponent's move the frame is flipped, so the comparisons below work from
                // the mover's side; it is flipped back before the next move.
                if (thinkingPlayer != firstPlayer)
                    switchAlphaBeta();

                // The best move is tracked even below alpha, so the hash record always has a move
                // to store.
                if (thinkingPlayerScore > newBestMoveScore)
                {
                    newBestMoveScore = thinkingPlayerScore;
                    newBestMove = move;
                }

                // Beta cutoff: the move is remembered as a killer and stored as a lower bound
                // (HASH_BETA). The window is flipped back before returning so the caller sees its
                // own frame.
                if (thinkingPlayerScore >= beta && !timeDone)
                {
                    // Fail-hard: the reported score is beta itself, and the move becomes a killer
                    // for this depth.
                    updateKillers(moveList[i]);
                    thinkingPlayerScore = beta;

                    if (superDebug) Console.WriteLine("beta cutoff");
                    hash.record(gameCopy.GetZobrist().zobristKey, gameCopy.GetZobrist().ActionToCode(gameCopy, moveList[i]), (ushort)depthLeft, Hash.HASH_BETA, (short)thinkingPlayerScore);

                    if (thinkingPlayer != firstPlayer)
                        switchAlphaBeta();

                    return;
                }

                // A move that raises alpha becomes part of the principal variation at this depth.
                // The node's hash record becomes exact (HASH_EXACT), and later moves are searched
                // with the full window.
                if (thinkingPlayerScore > alpha && !timeDone)
                {
                    // The move joins the principal variation at this depth.
                    bestMoveChain[currDepth] = move;
                    alpha = thinkingPlayerScore;
                    isPVS = true;

                    record_type = Hash.HASH_EXACT;
                    // For a later move deeper than one, the current entry is replaced at once with
                    // a lower bound of this score.
                    if (depthLeft > 1 && i > 0)
                    {//unnecessary at a leaf, and in PVS search only do it for nodes sent in for fail low test
                        hash.delete_entry(gameCopy.GetZobrist().zobristKey);
                        hash.record(gameCopy.GetZobrist().zobristKey, gameCopy.GetZobrist().ActionToCode(gameCopy, moveList[i]), (ushort)depthLeft, Hash.HASH_BETA, (short)thinkingPlayerScore);
                    }
                }

                if (thinkingPlayer != firstPlayer)
                    switchAlphaBeta();
            }
            #endregion search loop

            #region record hash
            // After the loop, the node is stored as an upper bound, or as exact if some move
            // raised alpha. The value is alpha when the thinking player moves here and −beta
            // otherwise. Nothing is stored after a timeout or at depth 0.
            if (depthLeft > 0 && !timeDone)
            {
                short mem_value = thinkingPlayer == firstPlayer ? (short)alpha : (short)(-beta);
                hash.record(gameCopy.GetZobrist().zobristKey, gameCopy.GetZobrist().ActionToCode(gameCopy, newBestMove), (ushort)depthLeft, record_type, mem_value);
            }
            #endregion record hash
        }
    }
}
