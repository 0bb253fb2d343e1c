/*
 * Describes the filterable members of a stock transfer numbering, namely Id, IsActive and Type, as
 * member filters built by the base QueryFilter, and gives the filter value equality over those
 * three members. Without an argument the filter uses a no-op operation provider; otherwise the
 * caller supplies one. Equals and GetHashCode read the same three members in the same order.
 */
using System;
using System.Linq.Expressions;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferNumberingQueryFilter : QueryFilter<StockTransferNumbering>, IEquatable<StockTransferNumberingQueryFilter>
    {
        /// <summary>
        /// Creates a new instance of <see cref="StockTransferNumberingQueryFilter"/>.
        /// </summary>
        public StockTransferNumberingQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="StockTransferNumberingQueryFilter"/>.
        /// </summary>
        /// <param name="operationProvider">The provider for the filter operations.</param>
        public StockTransferNumberingQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            // Each member filter is obtained from the base class by a name plus a selector
            // expression; nameof ties the name to the property, so renaming a property changes the
            // name it is registered under.
            Id = GetFilterFor<string>(nameof(Id), x => x.Id);
            IsActive = GetFilterFor<bool>(nameof(IsActive), x => x.IsActive);
            Type = GetFilterFor<StockTransferType>(nameof(Type), x => x.Type);
        }

        public IQueryModelMemberFilter<StockTransferNumbering, string> Id { get; }
        public IQueryModelMemberFilter<StockTransferNumbering, bool> IsActive { get; }
        public IQueryModelMemberFilter<StockTransferNumbering, StockTransferType> Type { get; }

        public override bool Equals(object obj)
        {
            // Both the object overload and the base-typed overload cast with as. Any other type,
            // including a different QueryFilter subclass, therefore reaches the typed overload as
            // null and compares unequal.
            return Equals(obj as StockTransferNumberingQueryFilter);
        }

        public override bool Equals(QueryFilter<StockTransferNumbering> other)
        {
            return Equals(other as StockTransferNumberingQueryFilter);
        }

        public bool Equals(StockTransferNumberingQueryFilter other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return object.Equals(Id, other.Id) &&
                object.Equals(IsActive, other.IsActive) &&
                object.Equals(Type, other.Type);
        }

        public override int GetHashCode()
        {
            var hashCode = unchecked((int)0x811C9DC5);
            unchecked
            {
                unchecked
                {
                    hashCode = hashCode * 0x01000193 ^ Id?.GetHashCode() ?? 0;
                    hashCode = hashCode * 0x01000193 ^ IsActive?.GetHashCode() ?? 0;
                    hashCode = hashCode * 0x01000193 ^ Type?.GetHashCode() ?? 0;
                }
            }

            return hashCode;
        }
    }
}
