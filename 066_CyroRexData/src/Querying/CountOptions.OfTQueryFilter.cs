/*
 * Count request whose filter has a concrete filter type, also usable through the looser
 * ICountOptions interfaces, whose Filter setters cast. Every equality entry point routes into one
 * private comparison of model type, filter and pagination, and the hash code folds those same
 * three values.
 */
using System;

namespace CyroRex.Data.Querying
{
    public class CountOptions<TQueryFilter, TModel> : ICountOptions<TQueryFilter, TModel>, ICountOptions<TModel>, ICountOptions, IEquatable<ICountOptions>, IEquatable<ICountOptions<TModel>>, IEquatable<ICountOptions<TQueryFilter, TModel>>, IEquatable<CountOptions<TQueryFilter, TModel>>
        where TQueryFilter : class, IQueryFilter<TModel>, IEquatable<TQueryFilter>
        where TModel : class
    {
        public Type ModelType { get; } = typeof(TModel);

        public CountOptions()
        {
        }

        public TQueryFilter Filter { get; set; }

        public Pagination? Pagination { get; set; }

        /// <summary>
        /// Assigning a filter of another type through this interface throws InvalidCastException
        /// from the cast.
        /// </summary>
        IQueryFilter ICountOptions.Filter { get => Filter; set => Filter = (TQueryFilter)value; }

        IQueryFilter<TModel> ICountOptions<TModel>.Filter { get => Filter; set => Filter = (TQueryFilter)value; }

        public override bool Equals(object obj)
        {
            // Accepts any ICountOptions, so another options class with the same model type, filter
            // and pagination compares equal.
            return obj is ICountOptions other && Equals(other);
        }

        public bool Equals(CountOptions<TQueryFilter, TModel> other) => Equals((ICountOptions)other);

        private bool Equals(ICountOptions other)
        {
            if (ReferenceEquals(this, other))
                return true;

            return other != null
                && ModelType == other.ModelType
                && Equals(Filter, other.Filter)
                && Equals(Pagination, other.Pagination);
        }

        bool IEquatable<ICountOptions>.Equals(ICountOptions other) => Equals(other);

        bool IEquatable<ICountOptions<TModel>>.Equals(ICountOptions<TModel> other) => Equals((ICountOptions)other);

        bool IEquatable<ICountOptions<TQueryFilter, TModel>>.Equals(ICountOptions<TQueryFilter, TModel> other) => Equals((ICountOptions)other);

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;

                // The order of checks *and* calculations has to stay unchanged because it affects the hash code value.

                hash = (hash * 16777619) ^ ModelType.GetHashCode();
                // A null Filter makes the lifted XOR null and the ?? resets hash to 0, dropping
                // the ModelType term; likewise a null Pagination turns the final hash into 0.
                hash = ((hash * 16777619) ^ Filter?.GetHashCode()) ?? 0;
                hash = ((hash * 16777619) ^ Pagination?.GetHashCode()) ?? 0;
                return hash;
            }
        }
    }
}
