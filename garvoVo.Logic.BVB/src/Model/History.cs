namespace garvoVo.Logic.BVB.Model
{
    /// <summary>
    /// Storing historic data about a player
    /// </summary>
    [System.Serializable]
    public class History
    {
        /// <summary>
        /// How many silverlings the player had.
        /// </summary>
        public int Silverlings { get; set; }
        /// <summary>
        /// How many points the player had.
        /// </summary>
        public float Score { get; set; }

        /// <summary>
        /// The amount of workers the player had at this time.
        /// </summary>
        public int Workers { get; set; }

        /// <summary>
        /// The types of the tradegoods.
        /// </summary>
        public int[] TradegoodsTypes { get; set; }

        /// <summary>
        /// The amounts of the tradegoods of the respective types.
        /// </summary>
        public int[] TradegoodsAmounts { get; set; }

        /// <summary>
        /// Displays the values on the current dice left for the player.
        /// </summary>
        public int[] Dice { get; set; }

        /// <summary>
        /// The tiles which are stored in the ship.
        /// </summary>
        public int[] TileIDsStorage { get; set; }

        /// <summary>
        /// The amount of steps forward the ship of this player has moved.
        /// </summary>
        public int ShipAmount { get; set; }

        /// Empty constructor for testing
        public History() { }

        /// <summary>
        /// Create a history snapshot of the passed player with the game.
        /// </summary>
        public History(Player p, Game g)
        {
            // Arrays are cloned so that later changes to the player do not change this snapshot.
            Silverlings = p.Silverlings;
            Score = p.Score;
            Workers = p.Workers;
            TradegoodsTypes = (int[])p.TradegoodsTypes.Clone();
            TradegoodsAmounts = (int[])p.TradegoodsAmounts.Clone();
            Dice = (int[])p.Dice.Clone();
            TileIDsStorage = (int[])p.TileIDsStorage.Clone();

            // The player's position is the first of the seven ship-track slots holding their id;
            // if none does, ShipAmount stays 0.
            for (int i = 0; i < 7; i++)
                if (g.ShipTrack[i].Contains(p.Id)) { ShipAmount = i; break; }
        }


    }
}
