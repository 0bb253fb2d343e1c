/*
 * Holds the inputs for a count query over TModel, with the filter typed only as
 * IQueryFilter<TModel>. Equality and hashing use the model type, the filter and the pagination.
 * The explicit interface filter properties share the one public Filter, and each IEquatable view
 * defers to the typed Equals through `as`.
 */
using System;
using System.Collections.Generic;

using CyroRex.Data;
using CyroRex.Data.Querying;

namespace CyroRex.NData
{
    public class CountOptions<TModel> : ICountOptions<TModel>
        where TModel : class
    {
        public CountOptions()
        {
        }

        public Type ModelType => typeof(TModel);

        public IQueryFilter<TModel> Filter { get; set; }

        public Pagination? Pagination { get; set; }

        /// <summary>
        /// The `as` cast turns an object of any other class, the filter-typed CountOptions
        /// included, into null, so it compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as CountOptions<TModel>);

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = ((-2128831035 * 16777619) ^ ModelType.GetHashCode()) * 16777619;
                // A null Filter makes the lifted XOR null and resets the running hash to 0; a null
                // Pagination on the next line makes the result 0.
                hash = (hash ^ Filter?.GetHashCode()).GetValueOrDefault() * 16777619;
                return (hash ^ Pagination?.GetHashCode()).GetValueOrDefault();
            }
        }

        public bool Equals(CountOptions<TModel> other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // If the filter type does not override Equals, object.Equals falls back to reference
            // equality, so two separately built but identical filters compare unequal.
            return other != null
                   && ModelType == other.ModelType
                   && object.Equals(Filter, other.Filter)
                   && object.Equals(Pagination, other.Pagination);
        }

        // ICountOptions implementation
        bool IEquatable<ICountOptions>.Equals(ICountOptions other) => Equals(other as CountOptions<TModel>);

        // ICountOptions<>
        bool IEquatable<ICountOptions<TModel>>.Equals(ICountOptions<TModel> other) => Equals(other as CountOptions<TModel>);

        // Data.ICountOptions implementation
        bool IEquatable<Data.Querying.ICountOptions>.Equals(Data.Querying.ICountOptions other) => Equals(other as CountOptions<TModel>);

        // Data.ICountOptions<>
        bool IEquatable<Data.Querying.ICountOptions<TModel>>.Equals(Data.Querying.ICountOptions<TModel> other) => Equals(other as CountOptions<TModel>);

        // ICountOptions implementation
        IQueryFilter ICountOptions.Filter
        {
            get => Filter;
            // A filter that is not an IQueryFilter<TModel> throws InvalidCastException; null is
            // stored as it is.
            set => Filter = (IQueryFilter<TModel>)value;
        }

        // Data.ICountOptions<>
        Data.Querying.IQueryFilter<TModel> Data.Querying.ICountOptions<TModel>.Filter
        {
            get => Filter;
            set => Filter = (IQueryFilter<TModel>)value;
        }

        // Data.ICountOptions
        Data.Querying.IQueryFilter Data.Querying.ICountOptions.Filter
        {
            get => Filter;
            set => Filter = (IQueryFilter<TModel>)value;
        }
    }
}
