/*
 * Bundles a map choice and a castle placement into one serializable request: the player's Guid, a
 * flag for the optional map and the id of the castle field. Both constructors set MessageType to
 * the full type name, which keeps the tag tied to the class.
 */
using System;
using garvoVo.Logic.Base.garvoVoMessaging;

namespace garvoVo.Logic.BVB.Messages.Messages
{
    [Serializable]
    public class RequestMapChoiceAndPlaceCastleMessage : garvoVoMessageBase
    {
        public RequestMapChoiceAndPlaceCastleMessage()
        {
            MessageType = typeof (RequestMapChoiceAndPlaceCastleMessage).ToString();
        }

        public RequestMapChoiceAndPlaceCastleMessage(Guid playerId, bool optionalMap, int castlefieldId)
        {
            MessageType = typeof (RequestMapChoiceAndPlaceCastleMessage).ToString();
            PlayerId = playerId;
            OptionalMap = optionalMap;
            CastlefieldId = castlefieldId;
        }

        public Guid PlayerId { get; set; }
        /// <summary>
        /// Has only two states: true selects the optional map, and false, also the default after
        /// the parameterless constructor, does not.
        /// </summary>
        public bool OptionalMap { get; set; }
        public int CastlefieldId { get; set; }

        #region garvoVoMessageBase Interface implementation

        public sealed override string MessageType { get; set; }
        public sealed override Guid GameId { get; set; }
        public sealed override Guid MessageID { get; set; }

        public override string MessageAsText()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
