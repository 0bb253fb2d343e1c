/*
 * Comparer for value types that defers to their own IComparable.CompareTo.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Comparers
{
    internal sealed class DefaultComparer<T> : IComparer<T>
        where T : struct, IComparable
    {
        public int Compare(T x, T y)
        {
            return x.CompareTo(y);
        }
    }
}
