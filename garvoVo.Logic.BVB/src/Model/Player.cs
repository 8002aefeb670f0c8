using System;
using System.Collections.Generic;
using garvoVo.BaseLogic;
using garvoVo.BaseLogic.BaseModel;

namespace garvoVo.Logic.BVB.Model
{
    /// <summary>
    /// A BVB player and the player's common Silverlings pool.
    /// </summary>
    [System.Serializable]
    public class Player : IBasePlayer<Player ,Statistics>, IBasePlayerBase
    {
        #region BasePlayerValues

        public Guid Id { get; set; }

        public string Name { get; set; }

        public float Score { get; set; }

        public string ImageUrl { get; set; }

        public bool IsAI { get; set; }

        public bool DroppedOut { get; set; }

		#endregion

		#region IBasePlayerValueCopy

		#region Statistics

		public Statistics Stats { get; set; }

		public void ValueCopyBase(Player copyFrom)
		{
			Id = copyFrom.Id;
            Name = copyFrom.Name;
			Score = copyFrom.Score;
            ImageUrl = copyFrom.ImageUrl;

			IsAI = copyFrom.IsAI;
			DroppedOut = copyFrom.DroppedOut;

			Stats = new Statistics (copyFrom.Stats);
		}

		public IGameStatistics BaseStatistics()
		{
			return Stats;
		}

		#endregion Statistics

		#endregion

		#region IBVBValueCopy

		public PlayerMap Map { get; set; }

		public Player()
		{
		}

		/// <summary>
		/// Deep copy; the History list is new but its snapshots are shared with the source. Map is
		/// copied only if present.
		/// </summary>
		public Player (Player copyFrom) {

			ValueCopyBase (copyFrom);

			Workers = copyFrom.Workers;
			Silverlings = copyFrom.Silverlings;

			TradegoodsTypes = (int[])copyFrom.TradegoodsTypes.Clone();
			TradegoodsAmounts = (int[])copyFrom.TradegoodsAmounts.Clone();

			Dice = (int[])copyFrom.Dice.Clone();
			DiceAvailable = (bool[])copyFrom.DiceAvailable.Clone();
			TileIDsStorage = (int[])copyFrom.TileIDsStorage.Clone();

            if (copyFrom.Map != null) {
				Map = new PlayerMap(copyFrom.Map);
			}

			SmallBonuses = new List<FieldColor> (copyFrom.SmallBonuses);
			BigBonuses = new List<FieldColor> (copyFrom.BigBonuses);
			SoldgoodsAmounts = (int[])copyFrom.SoldgoodsAmounts.Clone();
			OptionalMapID = copyFrom.OptionalMapID;
			UsedSilverlings = copyFrom.UsedSilverlings;

			CollectedKnowledge = new List<int>();
			MineFields = new List<int>();

			CollectedKnowledge.AddRange(copyFrom.CollectedKnowledge);
			MineFields.AddRange(copyFrom.MineFields);
			BuildingAmount = (int[])copyFrom.BuildingAmount.Clone ();
			AnimalAmount = (int[])copyFrom.AnimalAmount.Clone();

			HistoryList = new List<History>(copyFrom.HistoryList);
		}

		#endregion

		#region Player Resources
		/// <summary>
		/// How many workers does this Player have
		/// </summary>
		public int Workers { get; set; }

		/// <summary>
		/// How many Silverlings does this player have
		/// </summary>
		public int Silverlings { get; set; }

		/// <summary>
		/// Defines the types of available Resources
		/// </summary>
		public int[] TradegoodsTypes { get; set; }

		/// <summary>
		/// Defines how many Resources of type x this player has
		/// </summary>
		public int[] TradegoodsAmounts { get; set; }

		/// <summary>
		/// Defines the values of available dice
		/// </summary>
		public int[] Dice { get; set; }


		/// <summary>
		/// Defines the availability of the dice
		/// </summary>
		public bool[] DiceAvailable { get; set; }

		/// <summary>
		/// Indices of placed Tiles in storage
		/// </summary>
		public int[] TileIDsStorage { get; set; }

		/// <summary>
		/// Contains all certificates collected by the player
		/// </summary>
		public List<FieldColor> SmallBonuses { get; set; }

		/// <summary>
		/// Contains all completion bonuses collected by the player
		/// </summary>
		public List<FieldColor> BigBonuses { get; set; }

		/// <summary>
		/// Defines how many goods were sold
		/// </summary>
		public int[] SoldgoodsAmounts { get; set; }

		/// <summary>
		/// Defines an optional Map ID
		/// -1 if no optional Map is used
		/// </summary>
		public int OptionalMapID { get; set; }

		/// <summary>
		/// Is true when this player already used Silverlings during placement phase
		/// </summary>
		public bool UsedSilverlings { get; set; }

		/// <summary>
		/// All collected knowledge yellow, red, blue, grey
		/// Knowledge tiles are saved here
		/// </summary>
		public List<int> CollectedKnowledge { get; set; }

		/// <summary>
		/// All fields where mines were placed (as the id of the highest mine tile or -1)
		/// </summary>
		public List<int> MineFields { get; set; }

		// Value Copy
		public List<History> HistoryList { get; set; }

		/// <summary>
		/// Amount of buildings type x : 0=low 1=middle 2=high
		/// </summary>
		public int[] BuildingAmount { get; set; }

		/// <summary>
		/// Amount of animals type x : 0=low 1=middle 2=high
		/// </summary>
		public int[] AnimalAmount { get; set; }

		/// <summary>
		/// Returns the score of the player.
		/// </summary>
		/// <returns>The player's score.</returns>
		/// <param name="game">The game the player belongs to.</param>
		public float ScorePlayer(Game game)
		{
            return this.Score;
		}

		#endregion

		/// <summary>
		/// Does this player hold tradegoods.
		/// </summary>
		/// <returns><c>true</c>, if goods was held, <c>false</c> otherwise.</returns>
		public bool HasGoods ()
		{
			// Only the first three goods slots are checked, and -1 marks an empty slot.
			for (int i = 0; i < 3; i++)
				if (TradegoodsTypes [i] != -1)
					return true;

			return false;
		}

		/// <summary>
		/// True if some stored tile (slot not -1) matches the color of a reachable field. On a City
		/// field, unless knowledge 1 has been collected, the field is rejected when its region
		/// already has a building of the same type.
		/// </summary>
		public bool HasTilesToPlace(Game game)
		{

			for (int i = 0; i < 3; i++)
			{
				if (TileIDsStorage[i] != -1)
				{
					// TileIDsStorage holds indices into game.AllTiles, and Map must not be null
					// here.
					Tile tile = game.AllTiles[TileIDsStorage[i]];

					foreach (int fieldId in Map.ReachableFieldIds)
					{
						Field field = Map.Fields[fieldId];

						if (field.FieldColor == tile.Color)
						{
							//Check City
							if (field.FieldColor == FieldColor.City && !CollectedKnowledge.Contains(Knowledge.CanPlaceSameBuidlingsNextToEachOther))
							{
								Region region = Map.Regions[field.RegionId];

								// if there is a building of the same type
								BuildingType buildingType = tile.BuildingType;
								bool noSameBuilding = true;
								foreach (int f in region.FieldIds)
								{
									if (Map.Fields[f].TileId != -1 && game.AllTiles[Map.Fields[f].TileId].BuildingType == buildingType)
									{
										noSameBuilding = false;
										break;
									}
								}

								if (!noSameBuilding)
									continue;
							}

							return true; // if one of the fields is free
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Only the first two dice are checked.
		/// </summary>
		public bool HasAvailableDice()
		{
			if (DiceAvailable[0] || DiceAvailable[1])
			{
				return true;
			}
			return false;
		}
	}
}
