using System.Text;

namespace CyroRex.Expose.Net.Querying;

// NOTE: not sealed and with a proper protected members the type can live a bit, i.e, be extended for specific use-cases or when things change and need extensibility again
public abstract record QueryWithMultiFilterAndSortAndPagination<TFilter, TSortProperty> : QueryWithMultiFilterAndPagination<TFilter>
    where TFilter : class, IFilter, new()
    where TSortProperty : Enum
{
    /// <summary>
    /// null means no sorting is requested.
    /// </summary>
    private readonly Sort<TSortProperty>? _sort;


    /// <summary>
    /// Goes straight to the base, so Sort stays null and pagination is None.
    /// </summary>
    protected QueryWithMultiFilterAndSortAndPagination(params TFilter[] filters) : base(filters) { }

    /// <summary>
    /// Passes a null sort, so results carry pagination only.
    /// </summary>
    protected QueryWithMultiFilterAndSortAndPagination(Pagination pagination, params TFilter[] filters) : this(null, pagination, filters) { }

    protected QueryWithMultiFilterAndSortAndPagination(Sort<TSortProperty>? sort, params TFilter[] filters) : this(sort, Pagination.None, filters) { }

    /// <summary>
    /// The base stores pagination and the filter list first; only the sort is set here.
    /// </summary>
    protected QueryWithMultiFilterAndSortAndPagination(Sort<TSortProperty>? sort, Pagination pagination, params TFilter[] filters) : base(pagination, filters)
    {
        Sort = sort;
    }


    public Sort<TSortProperty>? Sort
    {
        get => _sort;
        init => _sort = value;
    }


    #region UPSTREAM (partial) C#10 Records / Value-Base Equality
    // Based on https://github.com/dotnet/roslyn/blob/main/docs/features/records.md.

    #region Hide copy constructor declared in base record

    /// <summary>Initializes a new instance of the <see cref="QueryWithMultiFilterAndSortAndPagination{TFilter, TSortProperty}"/> record.</summary>
    protected QueryWithMultiFilterAndSortAndPagination(QueryWithMultiFilterAndSortAndPagination<TFilter, TSortProperty> original) : base(original)
    {
        // Chains to the base copy constructor so filters and pagination are carried into
        // with-expression copies too.
        _sort = original._sort;
    }

    #endregion

    #region Hide ToString override

    /// <summary>Returns a string representation of the record.</summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();

        stringBuilder.Append("QueryWithMultiFilterAndSortAndPagination");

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
    protected override bool PrintMembers(StringBuilder builder)
    {
        // The base always returns true, so the separator before Sort is always written.
        if (base.PrintMembers(builder))
            builder.Append(", ");

        builder.Append("Sort");
        builder.Append(" = ");
        // A null Sort prints as empty text, since Nullable<T>.ToString returns an empty string
        // without a value.
        builder.Append(Sort.ToString());
        return true;
    }

    #endregion

    #region Hide GetHashCode override

    /// <summary>Serves as the default hash function.</summary>
    public override int GetHashCode()
    {
        // Extends the base hash with the sort, matching the members Equals compares.
        return (base.GetHashCode() * -1521134295 + EqualityComparer<Sort<TSortProperty>?>.Default.GetHashCode(_sort));
    }

    #endregion

    #region Provide IEquatable<T> for generated Equals

    /// <summary>Returns a value indicating whether this instance is equal to a specified object.</summary>
    public virtual bool Equals(QueryWithMultiFilterAndSortAndPagination<TFilter, TSortProperty>? other)
    {
        // The base Equals rejects null and a different EqualityContract before other._sort is
        // read.
        return (ReferenceEquals(this, other) || (base.Equals((QueryWithMultiFilterAndPagination<TFilter>)other) && EqualityComparer<Sort<TSortProperty>?>.Default.Equals(_sort, other._sort)));
    }

    #endregion

    #endregion Unspected records
}
