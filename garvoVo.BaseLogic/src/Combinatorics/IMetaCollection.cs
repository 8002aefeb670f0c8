/*
 * Repetition option plus a collection contract enumerating lists of T with a 64-bit Count and
 * index bounds.
 */
using System.Collections;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.Combinatorics
{
    public enum GenerateOption
    {
        WithoutRepetition,
        WithRepetition
    }
    internal interface IMetaCollection<T> : IEnumerable<IList<T>>
    {
        long Count { get; }
        GenerateOption Type { get; }
        int UpperIndex { get; }
        int LowerIndex { get; }


    }
}
