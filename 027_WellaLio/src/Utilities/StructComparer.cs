/*
 * Orders struct values through their own IComparable.CompareTo, with boxing through the
 * non-generic interface.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CommunityToolkit.Diagnostics;

namespace Utilities;

internal sealed class StructComparer<T> : IComparer<T> where T : struct, IComparable
{
    public int Compare(T x, T y) => x.CompareTo(y);
}
