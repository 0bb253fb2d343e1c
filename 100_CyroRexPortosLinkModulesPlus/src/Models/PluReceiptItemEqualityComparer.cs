/*
 * Treats two receipt items as equal when both are null or when they share both PluId and Quantity.
 * Items that differ only in quantity are distinct. The hash combines the same two values, so equal
 * items hash alike.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Models;

internal sealed class PluReceiptItemEqualityComparer : IEqualityComparer<PluReceiptItem>
{
    public bool Equals(PluReceiptItem? x, PluReceiptItem? y)
    {
        if (x is null && y is null) return true;
        if (x is null || y is null) return false;

        if (x.PluId.Equals(y.PluId))
        {
            return x.Quantity.Equals(y.Quantity);
        }

        return false;
    }

    public int GetHashCode([DisallowNull] PluReceiptItem o)
    {
        return HashCode.Combine(o.PluId, o.Quantity);
    }
}
