/*
 * Filter set for Stock with a single member filter on Name; equality and hashing rest on that one
 * filter alone.
 */
using System;

using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockQueryFilter : QueryFilter<Stock>, IEquatable<StockQueryFilter>
    {
        public StockQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        public StockQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            Name = GetFilterFor(nameof(Name), x => x.Name);
        }

        public IQueryModelMemberFilter<Stock, string> Name { get; }

        #region IEquatable

        /// <summary>
        /// Both untyped overloads cast with as, so an object of any other type becomes null and
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as StockQueryFilter);
        }

        public override bool Equals(QueryFilter<Stock> other)
        {
            return Equals(other as StockQueryFilter);
        }

        public bool Equals(StockQueryFilter other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Two null Name filters count as equal; otherwise the member filter's own Equals
            // decides.
            return object.Equals(this.Name, other.Name);
        }

        public override int GetHashCode()
        {
            // Same multiply-then-xor step as the other filter sets, applied to Name alone;
            // unchecked permits the wrap and the cast of a constant above int.MaxValue.
            unchecked
            {
                var hashcode = (int)2166136261;

                hashcode = hashcode * 16777619 ^ Name?.GetHashCode() ?? 0;

                return hashcode;
            }
        }

        #endregion
    }
}
