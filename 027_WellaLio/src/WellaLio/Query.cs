using System.Diagnostics.CodeAnalysis;

namespace WellaLio;

/// <summary>
///     Represents a surrogate type for a query.
/// </summary>
public abstract class Query
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="Query"/> class.
    /// </summary>
    protected Query()
    {
    }

    /// <summary>
    ///     Gets or sets a data page that should be retrieved.
    /// </summary>
    public Pagination Pagination { get; set; }
}

/// <summary>
///     Represents a generic query.
/// </summary>
/// <typeparam name="TFilter">
///     The type of filtering to apply.
/// </typeparam>
public abstract class Query<TFilter> : Query
    where TFilter : class, IEquatable<TFilter>
{
    /// <summary>
    ///     Gets the filter applied to this query.
    /// </summary>
    public abstract TFilter Filter { get; }
}
