/*
 * Creates players with empty storage and manages their three trade-goods slots, each holding a
 * goods type, or -1 when free, alongside an amount.
 */
using System;
using System.Collections.Generic;
using garvoVo.BaseLogic.BaseModel;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Logic.BVB.Controller
{
    public static class PlayerController
    {
        /// <summary>
        /// A Guid.Empty id is replaced with a new one. The three trade-goods type slots and the
        /// three tile storage slots start at -1, while all amounts and counts start at 0.
        /// </summary>
        public static Player CreatePlayer(string PlayerName, Guid playerID)
        {
            if (playerID == Guid.Empty)
                playerID = Guid.NewGuid();
            var ret = new Player
            {
                Id = playerID,
                Name = PlayerName,
                Stats = new Statistics(),
                Dice = new int[2],
                DiceAvailable = new bool[2],
                BigBonuses = new List<FieldColor>(),
                Map = null, 
                SmallBonuses = new List<FieldColor>(),
                CollectedKnowledge = new List<int>(),
                MineFields = new List<int>(),
                HistoryList = new List<History>()
            };
            ret.SoldgoodsAmounts = new int[6];
            ret.TradegoodsAmounts = new int[3];
            ret.TradegoodsTypes = new int[3];
            ret.TileIDsStorage = new int[3];
            for (int i = 0; i < 3; i++)
            {
                ret.TradegoodsTypes[i] = -1;
                ret.TileIDsStorage[i] = -1;
            }
            ret.AnimalAmount = new int[4];
            ret.BuildingAmount = new int[8];

            return ret;
        }

        /// <summary>
        /// True if any of the three slots already holds this good or is free. Example: types [2, 4,
        /// -1] accept any good; types [2, 4, 1] accept only 1, 2 or 4.
        /// </summary>
        public static bool CanAddGoodToplayer(Player player, int good)
        {
            for (int i = 0; i < 3; i++)
                if (player.TradegoodsTypes[i] == good || player.TradegoodsTypes[i] == -1)
                    return true;
            return false;
        }

        /// <summary>
        /// A slot already holding the good is preferred, the last one if several do; otherwise the
        /// first free slot is claimed. Example: types [2, -1, -1] and good 5 set slot 1 to 5 and
        /// its amount to 1. Throws when neither kind of slot exists.
        /// </summary>
        public static void AddGoodToPlayer(Player player, int good)
        {
            int freeindex = -1;
            int goodindex = -1;
            for (int i = 0; i < 3; i++)
            {
                if (player.TradegoodsTypes[i] == good)
                    goodindex = i;
                if (player.TradegoodsTypes[i] == -1 && freeindex==-1)
                    freeindex = i;
            }
            if (goodindex == -1)
            {
                if (freeindex == -1)
                    throw new Exception("Cant add good to player");
                player.TradegoodsTypes[freeindex] = good;
                goodindex = freeindex;
            }
            player.TradegoodsAmounts[goodindex]++;
        }
    }
}
