/*
 * Enumerates the reply value kinds: a single integer, a boolean, or an integer list.
 */
using System;
using garvoVo.BaseLogic.Generation;

namespace garvoVo.Logic.BVB.Model
{
    [Serializable]
    public enum ReplyType
    {
        Integer, Bool, IntegerList
    }
}
