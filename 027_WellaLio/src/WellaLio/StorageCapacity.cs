/*
 * Records used and total storage sizes. Used must be zero or more and total must be positive: (0,
 * 1) is accepted, while (0, 0) and (-1, 10) throw.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

public sealed class StorageCapacity
{
    private readonly Int64 _used;
    private readonly Int64 _total;

    public StorageCapacity(Int64 used, Int64 total)
    {
        if (used < 0)
            throw new ArgumentOutOfRangeException(nameof(used));
        if (total <= 0)
            throw new ArgumentOutOfRangeException(nameof(total));

        _used = used;
        _total = total;
    }

    public Int64 Used
    {
        get { return _used; }
    }

    public Int64 Total
    {
        get { return _total; }
    }
}
