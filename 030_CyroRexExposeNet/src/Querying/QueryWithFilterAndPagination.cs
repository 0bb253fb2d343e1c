using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace CyroRex.Expose.Net.Querying;

// NOTE: not sealed and with a proper protected members the type can live a bit, i.e, be extended for specific use-cases or when things change and need extensibility again
public abstract record QueryWithFilterAndPagination<TFilter>
    where TFilter : class, IFilter, new()

{
    /// <summary>
    /// Read through Filter, which swaps a null field for a fresh default filter, so callers never
    /// see null.
    /// </summary>
    private readonly TFilter _filter;
    private readonly Pagination _pagination = Pagination.None;


    /// <summary>
    /// Builds the default filter with TFilter's parameterless constructor, which the new()
    /// constraint requires.
    /// </summary>
    protected QueryWithFilterAndPagination() : this(Activator.CreateInstance<TFilter>())
    {
    }

    protected QueryWithFilterAndPagination(TFilter filter) : this(filter, Pagination.None) { }

    protected QueryWithFilterAndPagination(TFilter filter, Pagination pagination)
    {
        // Assigned through the init accessors so a null filter is replaced by a new default
        // instance.
        Filter = filter;
        Pagination = pagination;
    }


    public TFilter Filter
    {
        // A missing field yields a new default filter on each read, so repeated reads are not the
        // same reference.
        get => _filter ?? Activator.CreateInstance<TFilter>();

        // NOTE: if given value is null a new instance is created
        [param: AllowNull]
        init => _filter = value ?? Activator.CreateInstance<TFilter>();
    }

    public Pagination Pagination
    {
        get => _pagination;
        init => _pagination = value;
    }


    #region UPSTREAM (partial) C#10 Records / Value-Base Equality
    // Based on https://github.com/dotnet/roslyn/blob/main/docs/features/records.md.

    #region Hide copy constructor declared in base record

    /// <summary>Initializes a new instance of the <see cref="QueryWithFilterAndPagination{TFilter}"/> record.</summary>
    protected QueryWithFilterAndPagination(QueryWithFilterAndPagination<TFilter> original)
    {
        // Used by with-expressions; the filter reference is copied, so copy and original share one
        // TFilter instance.
        _filter = original._filter;
        _pagination = original._pagination;
    }

    #endregion

    #region Hide ToString override

    /// <summary>Returns a string representation of the record.</summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();

        // The name is fixed, so a subclass that keeps this ToString prints this name rather than
        // its own.
        stringBuilder.Append("QueryWithFilterAndPagination");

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

        builder.Append("Filter");
        builder.Append(" = ");
        builder.Append(Filter);
        builder.Append(", Pagination");
        builder.Append(" = ");
        builder.Append(Pagination.ToString());
        // true tells ToString to add the space before the closing brace.
        return true;
    }

    #endregion

    #region Hide GetHashCode override

    /// <summary>Serves as the default hash function.</summary>
    public override int GetHashCode()
    {
        // Must cover exactly the members Equals compares, or equal queries could hash differently.
        return ((EqualityComparer<Type>.Default.GetHashCode(EqualityContract) * -1521134295 + EqualityComparer<TFilter>.Default.GetHashCode(_filter)) * -1521134295 + EqualityComparer<Pagination>.Default.GetHashCode(_pagination));
    }

    #endregion

    #region Provide IEquatable<T> for generated Equals

    /// <summary>Returns a value indicating whether this instance is equal to a specified object.</summary>
    public virtual bool Equals(QueryWithFilterAndPagination<TFilter>? other)
    {
        // EqualityContract makes queries of different derived types unequal even with identical
        // values; filters compare through TFilter's own Equals.
        return (ReferenceEquals(this, other) || (other is not null && EqualityContract == other.EqualityContract && EqualityComparer<TFilter>.Default.Equals(_filter, other._filter) && EqualityComparer<Pagination>.Default.Equals(_pagination, other._pagination)));
    }

    #endregion

    #endregion Unspected records
}
