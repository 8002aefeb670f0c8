/*
 * Serializable signal with a game id plus a die index, a player tile storage index and a target
 * field id. These are the same three values RequestPlaceTile passes along after the player id.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;

namespace garvoVo.Logic.BVB.Messages.Signals
{
    [Serializable]
    public class RequestPlaceTileSignal : garvoVoBaseSignal<RequestPlaceTileSignal>
    {
        /// <summary>
        /// All three indexes start at 0 until they are set.
        /// </summary>
        public RequestPlaceTileSignal()
        {

        }

        public RequestPlaceTileSignal(Guid gameId, int dieIndex, int playerTileStorageIndex, int targetFieldId)
        {
            GameId = gameId;
            DieIndex = dieIndex;
            PlayerTileStorageIndex = playerTileStorageIndex;
            TargetFieldId = targetFieldId;
        }

        public int DieIndex { get; set; }

        public int PlayerTileStorageIndex { get; set; }

        public int TargetFieldId { get; set; }
    }
}
