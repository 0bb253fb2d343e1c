using CyroRex.Data.Querying;

namespace CyroRex.Data.Internals;

/// <summary>
/// Include options are the same when they include the same member of the same model.
/// </summary>
internal sealed class IncludeOptionEqualityComparer : IEqualityComparer<IIncludeOption>
{
    public bool Equals(IIncludeOption? x, IIncludeOption? y)
        => ReferenceEquals(x, y)
            || x != null && y != null && x.ModelType == y.ModelType && x.MemberName == y.MemberName;

    public int GetHashCode(IIncludeOption obj) => HashCode.Combine(obj.ModelType, obj.MemberName);
}
