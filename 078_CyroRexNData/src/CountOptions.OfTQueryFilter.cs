/*
 * Holds the inputs for a count query over TModel: a filter of the specific type TQueryFilter and
 * an optional Pagination. Equality and hashing cover the model type, the filter and the
 * pagination. The explicit interface properties all read and write the one public Filter, so every
 * interface view sees the same value. Each IEquatable view converts its argument with `as` and
 * defers to the typed Equals, so options of any other class compare unequal.
 */
using System;

using CyroRex.Data;
using CyroRex.Data.Querying;

namespace CyroRex.NData
{
    public class CountOptions<TQueryFilter, TModel> : ICountOptions<TQueryFilter,TModel>
        where TQueryFilter : class, IQueryFilter<TModel>, IEquatable<TQueryFilter>
        where TModel : class
    {
        public CountOptions()
        {
        }

        public Type ModelType => typeof(TModel);

        public TQueryFilter Filter { get; set; }

        public Pagination? Pagination { get; set; }

        public override bool Equals(object obj) => Equals(obj as CountOptions<TQueryFilter, TModel>);

        public override int GetHashCode()
        {
            unchecked
            {
                // The hash starts from a constant seed, XORs in each component's hash and
                // multiplies between steps; unchecked lets the multiplications wrap instead of
                // throwing on overflow.
                int hash = ((-2128831035 * 16777619) ^ ModelType.GetHashCode()) * 16777619;
                // With a null Filter the lifted XOR gives null, so GetValueOrDefault resets the
                // running hash to 0 before the next multiply.
                hash = (hash ^ Filter?.GetHashCode()).GetValueOrDefault() * 16777619;
                // Likewise, a null Pagination makes the whole result 0. Equal objects share
                // ModelType, Filter and Pagination, so they still get equal hashes.
                return (hash ^ Pagination?.GetHashCode()).GetValueOrDefault();
            }
        }

        public bool Equals(CountOptions<TQueryFilter, TModel> other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // ModelType is typeof(TModel), so it always matches for this class. object.Equals
            // treats two nulls as equal and otherwise uses the filter's or pagination's own
            // Equals.
            return other != null
                   && ModelType == other.ModelType
                   && object.Equals(Filter, other.Filter)
                   && object.Equals(Pagination, other.Pagination);
        }

        // ICountOptions<TModel>
        IQueryFilter<TModel> ICountOptions<TModel>.Filter
        {
            get => Filter;
            // Any IQueryFilter<TModel> that is not a TQueryFilter throws InvalidCastException
            // here; null passes the cast and clears Filter.
            set => Filter = (TQueryFilter)value;
        }

        // ICountOptions
        IQueryFilter ICountOptions.Filter
        {
            get => Filter;
            set => Filter = (TQueryFilter)value;
        }

        // Data.ICountOptions<TModel>
        Data.Querying.IQueryFilter<TModel> Data.Querying.ICountOptions<TModel>.Filter
        {
            get => Filter;
            set => Filter = (TQueryFilter)value;
        }

        // Data.ICountOptions
        Data.Querying.IQueryFilter Data.Querying.ICountOptions.Filter
        {
            get => Filter;
            set => Filter = (TQueryFilter)value;
        }

        // ICountOptions implementation
        bool IEquatable<ICountOptions>.Equals(ICountOptions other) => Equals(other as CountOptions<TQueryFilter, TModel>);

        // ICountOptions<TModel>
        bool IEquatable<ICountOptions<TModel>>.Equals(ICountOptions<TModel> other) => Equals(other as CountOptions<TQueryFilter, TModel>);

        // Data.ICountOptions
        bool IEquatable<Data.Querying.ICountOptions>.Equals(Data.Querying.ICountOptions other) => Equals(other as CountOptions<TQueryFilter, TModel>);

        // Data.ICountOptions<TModel>
        bool IEquatable<Data.Querying.ICountOptions<TModel>>.Equals(Data.Querying.ICountOptions<TModel> other) => Equals(other as CountOptions<TQueryFilter, TModel>);

        // Data.ICountOptions<TQueryFilter,TModel>
        bool IEquatable<Data.Querying.ICountOptions<TQueryFilter, TModel>>.Equals(Data.Querying.ICountOptions<TQueryFilter, TModel> other) => Equals(other as CountOptions<TQueryFilter, TModel>);

        // ICountOptions<TQueryFilter,TModel>
        bool IEquatable<ICountOptions<TQueryFilter, TModel>>.Equals(ICountOptions<TQueryFilter, TModel> other) => Equals(other as CountOptions<TQueryFilter, TModel>);
    }
}
