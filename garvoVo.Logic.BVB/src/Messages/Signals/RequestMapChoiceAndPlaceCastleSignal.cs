/*
 * Serializable signal carrying a game id, a map flag and a castle field id, the two values
 * RequestMapChoiceAndPlaceCastle forwards to the controller after the player id.
 */
using System;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.BaseLogic.garvoVoMessaging.Signals;
using garvoVo.Logic.BVB.Model;

namespace garvoVo.Logic.BVB.Messages.Signals
{
    [Serializable]
    public class RequestMapChoiceAndPlaceCastleSignal : garvoVoBaseSignal<RequestMapChoiceAndPlaceCastleSignal>
    {
        /// <summary>
        /// OptionalMap starts false and CastlefieldId starts 0 until they are set.
        /// </summary>
        public RequestMapChoiceAndPlaceCastleSignal()
        {

        }

        public RequestMapChoiceAndPlaceCastleSignal(Guid gameId, bool optionalMap, int castlefieldId)
        {
            GameId = gameId;
            OptionalMap = optionalMap;
            CastlefieldId = castlefieldId;
        }

        public bool OptionalMap { get; set; }

        public int CastlefieldId { get; set; }
    }
}
