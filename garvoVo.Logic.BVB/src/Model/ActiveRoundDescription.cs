using System.Collections.Generic;
using garvoVo.Logic.BVB.Model.Actions;

namespace garvoVo.Logic.BVB.Model
{

    /// <summary>
    /// Snapshot of the round in progress: the action awaiting completion, the actions queued before
    /// it, and the reply the last finished action produced.
    /// </summary>
    [System.Serializable]
    public class ActiveRoundDescription
    {

        /// <summary>
        /// ActionBase to complete or - if null - the action is solely triggered by enqueued actions.
        /// </summary>
        public BVBActionBase ActionToComplete { get; set; }

        /// <summary>
        /// ActionQueue to run before the in this game created and StackFrame-initating action.
        /// </summary>
        public List<BVBActionBase> EnqueuedActions { get; set; }

        /// <summary>
        /// Indicates which value the initial acitons returns on one hand, and the final one on the other.
        /// </summary>
        public ReplyType ReplyType { get; set; }

        // Variables below are the result of the initialActions or the final actions.
        // Depending on the game phase and the local opponent in the sync scenario, one of those has been reached.

        /// <summary>
        ///   Synchronized in Game clone code.
        /// </summary>
        public bool BooleanReply { get; set; }

        /// <summary>
        ///   Synchronized in Game clone code.
        /// </summary>
        public List<int> IntegerListReply { get; set; }

        /// <summary>
        ///   Synchronized in Game clone code.
        /// </summary>
        public int IntegerReply { get; set; }

        public ActiveRoundDescription()
        {
            EnqueuedActions = new List<BVBActionBase>();
            IntegerListReply = new List<int>();
        }

        /// <summary>
        /// Resets for a new round; ReplyType and IntegerReply are left as they were, so readers
        /// must check ReplyType before trusting a reply field.
        /// </summary>
        public void Clear()
        {
            ActionToComplete = null;
            EnqueuedActions.Clear();

            BooleanReply = false;
            IntegerListReply.Clear();
        }

        public ActiveRoundDescription(ActiveRoundDescription copyFrom)
        {
            ActionToComplete = BVBActionBase.CreateCopy(copyFrom.ActionToComplete);
            // The list is new but holds the same action objects as the source, so mutating a
            // queued action affects both games; only ActionToComplete is copied.
            EnqueuedActions = new List<BVBActionBase>(copyFrom.EnqueuedActions);
            ReplyType = copyFrom.ReplyType;

            BooleanReply = copyFrom.BooleanReply;
            IntegerListReply = new List<int>(copyFrom.IntegerListReply);
            IntegerReply = copyFrom.IntegerReply;
        }
    }
}
