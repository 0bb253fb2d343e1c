namespace CyroRex.Data.Querying;

using System.Diagnostics;

using CyroRex.Reflection.Helpers;

using CyroRex.Data.Resources;


/// <summary>
/// Sorts by one member of the model, in the given order.
/// </summary>
[DebuggerDisplay("{ModelType.Name}.{MemberName} {Order}")]
public class SortOption : ISortOption, IEquatable<SortOption>
{
    public SortOption(Type modelType, string memberName, SortOrder order)
    {
        if (modelType == null) throw new ArgumentNullException(nameof(modelType));

        if (string.IsNullOrEmpty(memberName))
            throw new ArgumentException(Messages.ValueCanNotBeEmpty, nameof(memberName));

        // An unknown member fails here at construction, not later when the sort runs.
        if (!ReflectionHelper.HasMember(modelType, memberName, false))
            throw new ArgumentException($"Member '{memberName}' not found on type '{modelType}'.", nameof(memberName));

        ModelType = modelType;
        MemberName = memberName;
        Order = order;
    }

    public Type ModelType { get; }
    public string MemberName { get; }
    public SortOrder Order { get; }

    /// <summary>
    /// Equality accepts any ISortOption: equal when type, member name and order match. Member names
    /// compare case-sensitively.
    /// </summary>
    public override bool Equals(object? obj) => Equals(obj as ISortOption);

    public bool Equals(SortOption? other) => Equals((ISortOption?)other);

    public bool Equals(ISortOption? other)
        => ReferenceEquals(this, other)
            || other != null
            && ModelType == other.ModelType
            && MemberName == other.MemberName
            && Order == other.Order;

    /// <summary>
    /// Hashes the same three values Equals compares.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(ModelType, MemberName, Order);
}
