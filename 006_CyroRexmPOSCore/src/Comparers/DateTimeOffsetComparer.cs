/*
 * Shared singleton comparer that orders DateTimeOffset values by instant.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Comparers
{
    internal sealed class DateTimeOffsetComparer : IComparer<DateTimeOffset>
    {
        public static DateTimeOffsetComparer Instance { get; } = new DateTimeOffsetComparer();

        public int Compare(DateTimeOffset x, DateTimeOffset y)
        {
            // Compares UTC instants, so equal moments with different offsets return 0.
            return DateTimeOffset.Compare(x, y);
        }
    }
}
