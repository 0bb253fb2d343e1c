/*
 * Compares cache keys by MemberInfo and IndexValue using object.Equals, treating a null on either
 * side as unequal, even two nulls, and hashes both parts in FNV style.
 */
using System.Collections.Generic;

namespace CyroRex.Reflection;

internal sealed class MemberInfoContextComparer : IEqualityComparer<MemberInfoContext>
{
    public bool Equals(MemberInfoContext x, MemberInfoContext y)
    {
        if (x is null || y is null)
        {
            return false;
        }

        return object.Equals(x.MemberInfo, y.MemberInfo) &&
               object.Equals(x.IndexValue, y.IndexValue);
    }

    public int GetHashCode(MemberInfoContext context)
    {
        const int prime = 16777619;

        unchecked
        {
            // FNV offset basis and prime combined by multiply-then-xor inside unchecked, so
            // overflow wraps; a null IndexValue contributes 0.
            var hash = (int)2166136261;

            hash = (hash * prime) ^ context.MemberInfo.GetHashCode();
            hash = (hash * prime) ^ (context.IndexValue?.GetHashCode() ?? 0);

            return hash;
        }
    }
}
