namespace CyroRex.Data.Querying.Internals;

/// <summary>
/// Sort options of one member are the same option whatever their order, so a member is sorted
/// by once.
/// </summary>
internal sealed class SortOptionEqualityComparer : IEqualityComparer<ISortOption>
{
    public bool Equals(ISortOption? x, ISortOption? y)
        => ReferenceEquals(x, y)
            || x != null && y != null && x.ModelType == y.ModelType && x.MemberName == y.MemberName;

    public int GetHashCode(ISortOption obj) => HashCode.Combine(obj.ModelType, obj.MemberName);
}
