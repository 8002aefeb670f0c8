/*
 * Holds the full state of a BVB game: base values used by the framework, the current round
 * description, and game-specific stock such as goods, tile depots, the ship track and tile pools.
 * The copy constructor first runs ValueCopyBase for the base values and the Zobrist state, then
 * copies the game-specific fields. Arrays, lists and depots get new instances, while AllTiles,
 * SetupRule, RandGenerator and the elements of GameSteps and UndoActionsBase stay shared with the
 * source. The remaining methods answer queries on that state, such as the next player in
 * PlayerOrder or whether goods or a color remain in the depots.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.BaseLogic.Tools;
using garvoVo.Logic.Base.garvoVoMessaging;
using garvoVo.BaseLogic;

namespace garvoVo.Logic.BVB.Model
{
    /// <summary>
    /// The model class, the game state.
    /// </summary>
    [System.Serializable]
    public class Game : IBaseGame<Game, Player, Statistics>, IBaseGameBase
    {

        #region BaseGameValues

        public MetaGameInfos MetaGameInfos { get; set; }
        public NetworkGameInfos NetworkGameInfos { get; set; }

        public Guid Id { get; set; }
        public List<TurnStep> TurnSteps { get; set; }
        public List<garvoVoMessageBase> GameSteps { get; set; }

        public Guid CurrentPlayer { get; set; }

        public List<Guid> AwaitingInputFromPlayers { get; set; }
        public List<Guid> AwaitingEndTurnFromPlayers { get; set; }

        public List<Guid> PlayerGuidsSorted { get; set; }
        public Game PreviousState { get; set; }

        public Dictionary<Guid, Player> Players { get; set; }

        // Complete backup for undo feature.
        public List<ActionBase> UndoActionsBase { get; set; }

        public Guid TIdPre { get; set; }
        public Guid TIdPost { get; set; }

        #endregion

        public ActiveRoundDescription RoundDescription { get; set; }

        #region IBVBGameValues

        public GamePhase GamePhase { get; set; }


        /// <summary>
        /// Random number generator
        /// </summary>
        public CoreClrRandom RandGenerator { get; set; }

		#endregion

		#region IBasePlayerValueCopy

		// Indicationg wether this game has ever been copied
        public bool Copy { get; set; }

        /// <summary>
        /// Copies the base values and sets Copy to true. Lists and the player dictionary are
        /// rebuilt, with each Player and TurnStep made through its own copy constructor, while
        /// RandGenerator is assigned rather than rebuilt.
        /// </summary>
        public void ValueCopyBase(Game copyFrom)
        {
            Copy = true;

            MetaGameInfos = new MetaGameInfos(copyFrom.MetaGameInfos);

            // A null NetworkGameInfos in the source leaves this property as it was. GameSteps
            // below works the same way, and its new list still refers to the same message objects.
            if (copyFrom.NetworkGameInfos != null)
                NetworkGameInfos = new NetworkGameInfos(copyFrom.NetworkGameInfos);

            Id = copyFrom.Id;
            TurnSteps = new List<TurnStep>();
            foreach (TurnStep turnStep in copyFrom.TurnSteps)
                TurnSteps.Add(new TurnStep(turnStep));

            if (copyFrom.GameSteps != null)
                GameSteps = new List<garvoVoMessageBase>(copyFrom.GameSteps);


            CurrentPlayer = copyFrom.CurrentPlayer;

            AwaitingInputFromPlayers = new List<Guid>(copyFrom.AwaitingInputFromPlayers);
            AwaitingEndTurnFromPlayers = new List<Guid>(copyFrom.AwaitingEndTurnFromPlayers);

            PlayerGuidsSorted = new List<Guid>(copyFrom.PlayerGuidsSorted);
            Players = new Dictionary<Guid, Player>();
            foreach (KeyValuePair<Guid, Player> pair in copyFrom.Players)
                Players[pair.Key] = new Player(pair.Value);

            TIdPre = copyFrom.TIdPre;
            TIdPost = copyFrom.TIdPost;


            // The round description is rebuilt so that clearing or editing it in one game leaves
            // the other unchanged.
            RoundDescription = new ActiveRoundDescription(copyFrom.RoundDescription);

            GamePhase = copyFrom.GamePhase;
            RandGenerator = copyFrom.RandGenerator;

            // Zobrist must exist before the source's state is copied into it. When missing, it is
            // built for this game while only the base fields above have been set. The source's
            // Zobrist is dereferenced, so it must not be null.
            if(Zobrist == null)
            {
                Zobrist = new Zobrist(this);
            }
            copyFrom.Zobrist.ValueCopy(Zobrist);
        }

        #endregion

        #region IBVBValueCopy

        // Indicating the stone on hand for each player and phase.
		// First dimension: player, second dimension phase
		public int[,] PhaseGoods { get; set; }

		public int[] RoundGoods { get; set; }

		// First dimension: depot id, second dimension: player id
		public int[,] GoodsDepots { get; set; }

		public int[] GoodsLeft { get; set; }

		public TileDepot[] TileDepots { get; set; }

		public TileDepot CentralDepot { get; set; }

		public int CurrentPhaseIndex { get; set; }

		public int CurrentRoundIndex { get; set; }

		public List<Guid> TurnOrder { get; set; }

		public List<Guid>[] ShipTrack { get; set; }

		public List<Guid>[] CompletionBonuses { get; set; }

		public Tile[] AllTiles { get; set; } // Actually readonly

        public SetupRule SetupRule { get; set; }

		public List<Guid> PlayerOrder { get; set; }

		public List<int> BlackTilePool { get; set; }

		public List<int> BuildingTilePool { get; set; }

		public List<int> PastureTilePool { get; set; }

		public List<int> KnowledgeTilePool { get; set; }

		public Zobrist Zobrist { get; set; }

		public bool StopContinuing { get; set; }

		public int RandomSeed { get; set; }

		public int RandomSetMapIndex { get; set; }

        /// <summary>
        /// Empties the undo history before the game is sent; the rest of the state stays as it is.
        /// </summary>
        public void StripGameForSending()
        {
            UndoActionsBase = new List<ActionBase>();
        }

        /// <summary>
        /// Returns a new list, so adding or removing items does not change TurnSteps, though the
        /// TurnStep objects themselves are shared.
        /// </summary>
        public List<TurnStep> GetAllTurnSteps()
        {
            var allSteps = new List<TurnStep>();
            allSteps.AddRange(TurnSteps);
            return allSteps;
        }

        /// <summary>
        /// Builds a new dictionary over the same Player objects, typed as IBasePlayerBase.
        /// </summary>
        public Dictionary<Guid, IBasePlayerBase> BasePlayersDict()
        {
            return Players.ToDictionary(pair => pair.Key, pair => pair.Value as IBasePlayerBase);
		}

		// Empty constructor for testing
		public Game() {}
		/// <summary>
		/// The int arrays are cloned, so changing goods counts in the copy leaves the source
		/// untouched.
		/// </summary>
		public Game (Game copyFrom) {
			ValueCopyBase (copyFrom);
            PhaseGoods = (int[,])copyFrom.PhaseGoods.Clone();
			RoundGoods = (int[])copyFrom.RoundGoods.Clone();
			GoodsDepots = (int[,])copyFrom.GoodsDepots.Clone();
			GoodsLeft = (int[])copyFrom.GoodsLeft.Clone();

			// Each depot, ship track slot and completion bonus list is rebuilt one element at a
			// time, so the copy can change them independently.
			TileDepots = new TileDepot[copyFrom.TileDepots.Length];
			for (int i = 0; i < copyFrom.TileDepots.Length; i++)
				TileDepots [i] = new TileDepot (copyFrom.TileDepots [i]);

			CentralDepot = new TileDepot (copyFrom.CentralDepot);
			CurrentPhaseIndex = copyFrom.CurrentPhaseIndex;
			CurrentRoundIndex = copyFrom.CurrentRoundIndex;
			TurnOrder = new List<Guid> (copyFrom.TurnOrder);

			ShipTrack = new List<Guid>[copyFrom.ShipTrack.Length];
			for (int i = 0; i < copyFrom.ShipTrack.Length; i++)
				ShipTrack [i] = new List<Guid> (copyFrom.ShipTrack [i]);

			CompletionBonuses = new List<Guid>[copyFrom.CompletionBonuses.Length];
			for (int i = 0; i < copyFrom.CompletionBonuses.Length; i++)
				CompletionBonuses [i] = new List<Guid> (copyFrom.CompletionBonuses [i]);

			// AllTiles and SetupRule are assigned by reference, so every copy shares the same tile
			// array.
			AllTiles = copyFrom.AllTiles;
            SetupRule = copyFrom.SetupRule;
			PlayerOrder = new List<Guid> (copyFrom.PlayerOrder);
			BlackTilePool = new List<int>(copyFrom.BlackTilePool);
			BuildingTilePool = new List<int>(copyFrom.BuildingTilePool);
			PastureTilePool = new List<int> (copyFrom.PastureTilePool);
			KnowledgeTilePool = new List<int>(copyFrom.KnowledgeTilePool);
			StopContinuing = copyFrom.StopContinuing;

			RandomSeed = copyFrom.RandomSeed;
			RandomSetMapIndex = copyFrom.RandomSetMapIndex;

            //We do not want to waste time by copying the whole game inside the undo list
            UndoActionsBase = new List<ActionBase>(copyFrom.UndoActionsBase);
        }

		public Zobrist GetZobrist()
		{
			return Zobrist;
		}

		/// <summary>
		/// Returns the id that follows currentplayer in PlayerOrder, wrapping to the start. With
		/// three players and the current one at index 2, next becomes 3 and is reset to 0. An id
		/// not in the list gives IndexOf -1, so the first player is returned; an empty PlayerOrder
		/// throws.
		/// </summary>
		public Guid GetNextPlayerId(Guid currentplayer)
		{
			int next = PlayerOrder.IndexOf (currentplayer) + 1;
			if (next >= PlayerOrder.Count)
				next = 0;

			return PlayerOrder [next];
		}

		#endregion

		/// <summary>
		/// Scans only depots 0 to 5, so TileDepots must hold at least six entries. Each depot's
		/// HasColor array is indexed by the color's integer value.
		/// </summary>
		public bool HasColor(FieldColor fieldColor)
		{
            for (int i = 0; i <= 5; i++)
			    if (TileDepots[i].HasColor[(int)fieldColor])
                    return true;

            return false;
        }

		/// <summary>
		/// Checks if this game still has goods.
		/// </summary>
		/// <returns><c>true</c>, if goods is remaining, <c>false</c> otherwise.</returns> 
        public bool HasGoods(int depot = -1)
		{
            //all depots, parameter default value
            if (depot == -1)
            {
                // With the default depot of -1, checks every cell of the 6 by 6 block of
                // GoodsDepots (depots 0 to 5, player columns 0 to 5) and returns on the first
                // positive count.
                for (int i = 0; i <= 5; i++)
                    for (int j = 0; j <= 5; j++)
                        if (GoodsDepots[i, j] > 0)
                            return true;
            } else
            {
                // Otherwise checks only that depot's row, so depot must be a valid first index of
                // GoodsDepots.
                for (int j = 0; j <= 5; j++)
                    if (GoodsDepots[depot, j] > 0)
                        return true;
            }

            // Also reached when every count checked is zero or negative.
            return false;
		}
	}
}
