using System.Text;

namespace CyroRex.Expose.Net.Querying;

// NOTE: not sealed and with a proper protected members the type can live a bit, i.e, be extended for specific use-cases or when things change and need extensibility again
public abstract record QueryWithFilterAndSortAndPagination<TFilter, TSortProperty> : QueryWithFilterAndPagination<TFilter>
    where TFilter : class, IFilter, new()
    where TSortProperty : Enum

{
    /// <summary>
    /// null means no sorting is requested.
    /// </summary>
    private readonly Sort<TSortProperty>? _sort;


    /// <summary>
    /// Ends in the full constructor with no sort and Pagination.None.
    /// </summary>
    protected QueryWithFilterAndSortAndPagination() : this(Activator.CreateInstance<TFilter>())
    {
    }

    protected QueryWithFilterAndSortAndPagination(TFilter filter) : this(filter, null, Pagination.None) { }

    protected QueryWithFilterAndSortAndPagination(TFilter filter, Sort<TSortProperty>? sort) : this(filter, sort, Pagination.None) { }

    protected QueryWithFilterAndSortAndPagination(TFilter filter, Pagination pagination) : this(filter, null, pagination) { }

    /// <summary>
    /// The base sets filter and pagination first, replacing a null filter; only the sort is set
    /// here.
    /// </summary>
    protected QueryWithFilterAndSortAndPagination(TFilter filter, Sort<TSortProperty>? sort, Pagination pagination) : base(filter, pagination)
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

    /// <summary>Initializes a new instance of the <see cref="QueryWithFilterAndSortAndPagination{TFilter, TSortProperty}"/> record.</summary>
    protected QueryWithFilterAndSortAndPagination(QueryWithFilterAndSortAndPagination<TFilter, TSortProperty> original) : base(original)
    {
        // Chains to the base copy constructor so filter and pagination are carried into
        // with-expression copies as well.
        _sort = original._sort;
    }

    #endregion

    #region Hide ToString override

    /// <summary>Returns a string representation of the record.</summary>
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();

        stringBuilder.Append("QueryWithFilterAndSortAndPagination");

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
        // The base writes Filter and Pagination and always returns true, so the separator is
        // always added.
        if (base.PrintMembers(builder))
            builder.Append(", ");

        builder.Append("Sort");
        builder.Append(" = ");
        // A null Sort prints as empty text, because Nullable<T>.ToString returns an empty string
        // when there is no value.
        builder.Append(Sort.ToString());
        return true;
    }

    #endregion

    #region Hide GetHashCode override

    /// <summary>Serves as the default hash function.</summary>
    public override int GetHashCode()
    {
        // Extends the base hash with the sort, matching the members that Equals below compares.
        return (base.GetHashCode() * -1521134295 + EqualityComparer<Sort<TSortProperty>?>.Default.GetHashCode(_sort));
    }

    #endregion

    #region Provide IEquatable<T> for generated Equals

    /// <summary>Returns a value indicating whether this instance is equal to a specified object.</summary>
    public virtual bool Equals(QueryWithFilterAndSortAndPagination<TFilter, TSortProperty>? other)
    {
        // The base Equals rejects null and a different EqualityContract, so other._sort is only
        // read when other is non-null.
        return (ReferenceEquals(this, other) || (base.Equals((QueryWithFilterAndPagination<TFilter>)other) && EqualityComparer<Sort<TSortProperty>?>.Default.Equals(_sort, other._sort)));
    }

    #endregion

    #endregion Unspected records
}
