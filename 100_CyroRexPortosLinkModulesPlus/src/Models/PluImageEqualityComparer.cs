/*
 * Treats two images as equal when both are null or when their Url and Alt match. The hash combines
 * the same two values, so it agrees with Equals.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Models;
internal sealed class PluImageEqualityComparer : IEqualityComparer<PluImage>
{
    public bool Equals(PluImage? x, PluImage? y)
    {
        if (x is null && y is null) return true;
        if (x is null || y is null) return false;

        return x.Url == y.Url && x.Alt == y.Alt;
    }

    public int GetHashCode([DisallowNull] PluImage o)
    {
        return HashCode.Combine(o.Url, o.Alt);
    }
}
