/*
 * Orders DateTimeOffset values by the instant they represent, through DateTimeOffset.Compare.
 */
using System;
using System.Collections.Generic;

namespace Utilities;

internal sealed class DateTimeOffsetComparer : IComparer<DateTimeOffset>
{
    public static DateTimeOffsetComparer Instance { get; } = new DateTimeOffsetComparer();
    public int Compare(DateTimeOffset x, DateTimeOffset y) => DateTimeOffset.Compare(x, y);
}
