using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace CyroRex.Expose.Net.Querying;

// NOTE: not sealed and with a proper protected members the type can live a bit, i.e, be extended for specific use-cases or when things change and need extensibility again
public abstract record QueryWithMultiFilterAndPagination<TFilter>
    where TFilter : class, IFilter, new()
{
    /// <summary>
    /// Immutable, so copies made by with-expressions can share this list.
    /// </summary>
    private readonly IImmutableList<TFilter> _filters;
    private readonly Pagination _pagination = Pagination.None;


    public QueryWithMultiFilterAndPagination(params TFilter[] filters) : this(Pagination.None, filters) { }

    public QueryWithMultiFilterAndPagination(Pagination pagination, params TFilter[] filters)
    {
        // No arguments give an empty list; an explicit null array throws ArgumentNullException
        // from ToImmutableList. The field is set directly, bypassing the init accessor's null
        // fallback.
        _filters = filters.ToImmutableList();
        Pagination = pagination;
    }


    public IImmutableList<TFilter> Filters
    {
        // Never returns null to callers; a missing list reads as the empty list.
        get => _filters ?? ImmutableList<TFilter>.Empty;

        // NOTE: if given value is null a new collection is created
        [param: AllowNull]
        init => _filters = value ?? ImmutableList<TFilter>.Empty;
    }

    public Pagination Pagination
    {
        get => _pagination;
        init => _pagination = value;
    }


    #region UPSTREAM (partial) C#10 Records / Value-Base Equality
    // Based on https://github.com/dotnet/roslyn/blob/main/docs/features/records.md.

    #region Hide copy constructor declared in base record

    /// <summary>Initializes a new instance of the <see cref="QueryWithMultiFilterAndPagination{TFilter}"/> record.</summary>
    protected QueryWithMultiFilterAndPagination(QueryWithMultiFilterAndPagination<TFilter> original)
    {
        // Copies the list reference; the list cannot be changed, so copy and original cannot
        // affect each other through it.
        _filters = original._filters;
        _pagination = original._pagination;
    }

    #endregion

    #region Hide ToString override

    /// <summary>Returns a string representation of the record.</summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();

        stringBuilder.Append("QueryWithMultiFilterAndPagination");

        stringBuilder.Append(' ');
        stringBuilder.Append('{');
        stringBuilder.Append(' ');

        if (PrintMembers(stringBuilder))
            stringBuilder.Append(' ');

        stringBuilder.Append('}');
        return stringBuilder.ToString();
    }

    #endregion

    #region Hides base record to prevent unintentional use

    /// <summary>Appends the string representation of record instance values to given <paramref name="builder"/>.</summary>
    protected virtual bool PrintMembers(StringBuilder builder)
    {
        // Throws InsufficientExecutionStackException instead of overflowing the stack when deeply
        // nested values are printed.
        System.Runtime.CompilerServices.RuntimeHelpers.EnsureSufficientExecutionStack();

        builder.Append("Filters");
        builder.Append(" = ");
        // Output is whatever the list's own ToString produces.
        builder.Append(Filters);
        builder.Append(", Pagination");
        builder.Append(" = ");
        builder.Append(Pagination.ToString());
        return true;
    }

    #endregion

    #region Hide GetHashCode override

    /// <summary>Serves as the default hash function.</summary>
    public override int GetHashCode()
    {
        // The default comparer calls the list's own GetHashCode and does not walk the elements;
        // keep these members in step with Equals.
        return ((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<IImmutableList<TFilter>>.Default.GetHashCode(_filters)) * -1521134295 + EqualityComparer<Pagination>.Default.GetHashCode(_pagination));
    }

    #endregion

    #region Provide IEquatable<T> for generated Equals

    /// <summary>Returns a value indicating whether this instance is equal to a specified object.</summary>
    public virtual bool Equals(QueryWithMultiFilterAndPagination<TFilter>? other)
    {
        // Lists compare through their own Equals, not element by element; queries of different
        // derived types are never equal.
        return (ReferenceEquals(this, other) || (other is not null && EqualityContract == other.EqualityContract && EqualityComparer<IImmutableList<TFilter>>.Default.Equals(_filters, other._filters) && EqualityComparer<Pagination>.Default.Equals(_pagination, other._pagination)));
    }

    #endregion

    #endregion Unspected records
}
