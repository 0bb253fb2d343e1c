/*
 * Compares value types through the non-generic IComparable.CompareTo, so each call boxes the
 * second argument into an object.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CyroRex.Portos.Core.Comparers
{
    internal sealed class DefaultComparer<T> : IComparer<T>
        where T : struct, IComparable
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int Compare(T x, T y)
        {
            return x.CompareTo(y);
        }
    }
}
