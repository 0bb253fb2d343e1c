/*
 * Provides one shared IComparer for DateTimeOffset that delegates to DateTimeOffset.Compare, which
 * orders by UTC instant, so the same moment in different offsets compares equal.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CyroRex.Portos.Core.Comparers
{
    internal sealed class DateTimeOffsetComparer : IComparer<DateTimeOffset>
    {
        public static readonly DateTimeOffsetComparer Instance = new DateTimeOffsetComparer();

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public int Compare(DateTimeOffset x, DateTimeOffset y)
        {
            return DateTimeOffset.Compare(x, y);
        }
    }
}
