using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

/// <summary>
///     Represents a <see cref="LocationRegistration"/> query.
/// </summary>
public sealed class LocationRegistrationQuery :
    Query<LocationRegistrationFilter>,
    IEquatable<LocationRegistrationQuery>,
    IDeepCloneable<LocationRegistrationQuery>
{
    /// <summary>
    /// The filter is held by reference, not copied, so later changes made through the caller's
    /// reference show up in this query.
    /// </summary>
    private readonly LocationRegistrationFilter filter;

    /// <summary>
    ///     Initializes a new instance of the <see cref="LocationRegistrationQuery"/> class.
    /// </summary>
    public LocationRegistrationQuery()
        : this(new LocationRegistrationFilter())
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="LocationRegistrationQuery"/> class.
    /// </summary>
    /// <param name="filter">
    ///     The filter to use.
    /// </param>
    public LocationRegistrationQuery([NotNull] LocationRegistrationFilter filter)
        : this(filter, Pagination.All)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="LocationRegistrationQuery"/> class.
    /// </summary>
    /// <param name="filter">
    ///     The filter to use.
    /// </param>
    /// <param name="pagination">
    ///     A <see cref="WellaLio.Pagination"/> value.
    /// </param>
    public LocationRegistrationQuery([NotNull] LocationRegistrationFilter filter, Pagination pagination)
    {
        // Pagination is set before the null check, but an exception means the instance is never
        // returned. The shorter constructors pass Pagination.All, which skips nothing and takes
        // everything.
        Pagination = pagination;
        this.filter = filter ?? throw new ArgumentNullException(nameof(filter));
    }

    /// <inheritdoc/>
    public override LocationRegistrationFilter Filter => filter;

    /// <summary>
    /// Hash and equality cover both the filter and the paging, so the same filter with different
    /// pages gives unequal queries.
    /// </summary>
    public override int GetHashCode()
        => HashCode.Combine(Filter, Pagination);

    public override bool Equals([NotNullWhen(true)] object? obj)
        => Equals(obj as LocationRegistrationQuery);

    public bool Equals([NotNullWhen(true)] LocationRegistrationQuery? other)
        => Equals(this, other);

    public static bool Equals([NotNullWhen(true)] LocationRegistrationQuery? first, [NotNullWhen(true)] LocationRegistrationQuery? second)
    {
        if (ReferenceEquals(first, second))
        {
            return true;
        }
        if (first == null || second == null)
        {
            return false;
        }
        return
            LocationRegistrationFilter.Equals(first.Filter, second.Filter) &&
            Pagination.Equals(first.Pagination, second.Pagination);
    }

    /// <summary>
    /// The filter is deep-cloned; Pagination is a struct and is copied by value.
    /// </summary>
    public LocationRegistrationQuery DeepClone()
        => new LocationRegistrationQuery(Filter.DeepClone(), Pagination);

    object IDeepCloneable.DeepClone()
        => DeepClone();

    /// <summary>
    ///     Returns a <see cref="RegistrationQuery"/> value containing the same property values
    ///     plus the <see cref="RegistrationType.Location"/> value for the <see
    ///     cref="RegistrationFilter.Type"/> property.
    /// </summary>
    /// <returns>A <see cref="RegistrationQuery"/> value.</returns>
    public RegistrationQuery ToRegistrationQuery()
        => new RegistrationQuery(Filter.ToRegistrationFilter(), Pagination);
}
