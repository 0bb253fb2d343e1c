/*
 * Cache key pairing a member with an optional index value; the two-argument constructor rejects a
 * null index, so IndexValue is null only for plain property or field keys.
 */
using System;
using System.Reflection;

namespace CyroRex.Reflection;

internal sealed class MemberInfoContext
{
    public MemberInfoContext(MemberInfo memberInfo)
    {
        MemberInfo = memberInfo ?? throw new ArgumentNullException(nameof(memberInfo));
    }

    public MemberInfoContext(MemberInfo memberInfo, object indexValue)
        : this(memberInfo)
    {
        IndexValue = indexValue ?? throw new ArgumentNullException(nameof(indexValue));
    }


    public MemberInfo MemberInfo { get; }

    public object IndexValue { get; }
}
