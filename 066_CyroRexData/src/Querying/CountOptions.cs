/*
 * Count request holding a filter typed only by its model; the untyped ICountOptions.Filter setter
 * casts to that filter type. All the Equals overloads forward to one private comparison of model
 * type, filter and pagination, and GetHashCode folds the same three values.
 */
using System;

namespace CyroRex.Data.Querying
{
    public class CountOptions<TModel> : ICountOptions<TModel>, ICountOptions, IEquatable<ICountOptions>, IEquatable<ICountOptions<TModel>>, IEquatable<CountOptions<TModel>>
        where TModel : class
    {
        public Type ModelType { get; } = typeof(TModel);

        public CountOptions()
        {
        }

        public IQueryFilter<TModel> Filter { get; set; }

        public Pagination? Pagination { get; set; }

        public override bool Equals(object obj)
        {
            // Any ICountOptions qualifies, so a count options object for the same model with an
            // equal filter and pagination matches even if its class differs.
            return obj is ICountOptions other && Equals(other);
        }

        private bool Equals(ICountOptions other)
        {
            if (ReferenceEquals(this, other))
                return true;

            return other != null
                && ModelType == other.ModelType
                && Equals(Filter, other.Filter)
                && Equals(Pagination, other.Pagination);
        }

        public bool Equals(CountOptions<TModel> other) => Equals((ICountOptions)other);

        bool IEquatable<CountOptions<TModel>>.Equals(CountOptions<TModel> other) => Equals((ICountOptions)other);

        bool IEquatable<ICountOptions>.Equals(ICountOptions other) => Equals(other);

        bool IEquatable<ICountOptions<TModel>>.Equals(ICountOptions<TModel> other) => Equals((ICountOptions)other);

        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;

                // The order of checks *and* calculations has to stay unchanged because it affects the hash code value.

                hash = (hash * 16777619) ^ ModelType.GetHashCode();
                // Because the XOR is lifted over a nullable int, a null Filter yields null and the
                // ?? sets hash to 0, so only the pagination term survives.
                hash = ((hash * 16777619) ^ Filter?.GetHashCode()) ?? 0;
                hash = ((hash * 16777619) ^ Pagination?.GetHashCode()) ?? 0;
                return hash;
            }
        }

        IQueryFilter ICountOptions.Filter { get => Filter; set => Filter = (IQueryFilter<TModel>)value; }
    }
}
