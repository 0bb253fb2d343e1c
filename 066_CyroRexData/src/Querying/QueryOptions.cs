/*
 * Bundles the settings for one query against a model type: sorting, includes, an optional filter
 * and optional pagination. The shorter constructors create empty SortOptions or IncludeOptions for
 * the same type and pass through the full constructor, which checks every part for null and for
 * the same model type. Equality takes in all five values, and an explicit conversion builds
 * CountOptions from the filter and pagination.
 */
namespace CyroRex.Data.Querying;

using System.Reflection;

using CyroRex.Reflection.Helpers;


public class QueryOptions : IQueryOptions, IEquatable<QueryOptions>
{
    private IQueryFilter? filter;


    public QueryOptions(Type modelType)
        : this(modelType, new SortOptions(modelType), new IncludeOptions(modelType))
    {

    }


    public QueryOptions(Type modelType, ISortOptions sortOpts)
        : this(modelType, sortOpts, new IncludeOptions(modelType))
    {

    }


    public QueryOptions(Type modelType, IIncludeOptions includeOpts)
        : this(modelType, new SortOptions(modelType), includeOpts)
    {

    }


    public QueryOptions(Type modelType, ISortOptions sortOpts, IIncludeOptions includeOpts)
    {
        ModelType = modelType ?? throw new ArgumentNullException(nameof(modelType));

        if (sortOpts == null) throw new ArgumentNullException(nameof(sortOpts));
        if (includeOpts == null) throw new ArgumentNullException(nameof(includeOpts));

        // The match must be exact; a sort or include set built for a base or derived type is
        // rejected.
        if (sortOpts.ModelType != modelType) throw new ArgumentException("Model type mismatch.", nameof(sortOpts));
        if (includeOpts.ModelType != modelType) throw new ArgumentException("Model type mismatch.", nameof(includeOpts));

        this.Sort = sortOpts;
        this.Include = includeOpts;
    }


    public Type ModelType { get; }


    public Pagination? Pagination { get; set; } = default;


    public ISortOptions Sort { get; }


    public IIncludeOptions Include { get; }


    public IQueryFilter? Filter
    {
        get => filter;
        set
        {
            // The direction here is the reverse of IncludeOptions.Add: the filter's model type
            // must be this type or one of its bases, so a filter for a base class can be set on
            // options for a derived model but not the other way round. Null clears the filter.
            if (value != null && !( value.ModelType.GetTypeInfo().IsAssignableFrom(ModelType) ))
                throw new ArgumentException(Resources.Messages.ModelTypeMismatch, nameof(value));

            filter = value;
        }
    }


    //IEquatable<IQueryOptions> implementation:
    public override bool Equals(object? obj) => Equals(obj as IQueryOptions);


    private bool Equals(IQueryOptions? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        // object.Equals handles null on either side, so two options that both lack a filter or
        // pagination compare equal on those parts.
        return other != null
            && this.ModelType == other.ModelType
            && object.Equals(this.Filter, other.Filter)
            && object.Equals(this.Pagination, other.Pagination)
            && object.Equals(this.Sort, other.Sort)
            && object.Equals(this.Include, other.Include);
    }


    public bool Equals(QueryOptions? other) => Equals((IQueryOptions?)other);


    public override int GetHashCode()
    {
        int hash = unchecked((int)2166136261);
        hash = (hash * 16777619) ^ ( ModelType.GetHashCode() );
        hash = (hash * 16777619) ^ Filter?.GetHashCode() ?? 0;
        hash = (hash * 16777619) ^ Pagination?.GetHashCode() ?? 0;
        hash = (hash * 16777619) ^ ( Sort.GetHashCode() );
        hash = (hash * 16777619) ^ ( Include.GetHashCode() );
        return hash;
    }


    //Explicit casting:
    public static explicit operator CountOptions(QueryOptions opts)
    {
        if (opts == null) throw new ArgumentNullException(nameof(opts));

        // Only Filter and Pagination are carried over; Sort and Include are dropped.
        return new CountOptions(opts.ModelType)
        {
            Filter = opts.Filter,
            Pagination = opts.Pagination
        };
    }


    //IQueryOptions implementation:

    ISortOptions IQueryOptions.Sort => Sort;

    IIncludeOptions IQueryOptions.Include => Include;

    bool IEquatable<IQueryOptions>.Equals(IQueryOptions? other) => Equals(other);
}
