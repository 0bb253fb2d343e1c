/*
 * Offers number, category, active-flag and changeable-flag filters for payment types, all created
 * with the same operation provider. Two filter sets are equal only when all four members match,
 * and the hash combines those members in that order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class PaymentTypeQueryFilter : QueryFilter<PaymentType>, IEquatable<PaymentTypeQueryFilter>
    {
        /// <summary>
        /// PaymentTypeQuery goes through this overload, so its filter always gets a new
        /// NoOpQueryModelFilterOperationProvider.
        /// </summary>
        public PaymentTypeQueryFilter() : this(new NoOpQueryModelFilterOperationProvider()) { }

        public PaymentTypeQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            Number = GetFilterFor(nameof(Number), (d) => d.Number);
            Category = GetFilterFor(nameof(Category), (d) => d.Category);
            IsActive = GetFilterFor(nameof(IsActive), (d) => d.IsActive);
            IsChangeable = GetFilterFor(nameof(IsChangeable), (d) => d.IsChangeable);
        }

        public IQueryModelMemberFilter<PaymentType, byte> Number { get; }
        public IQueryModelMemberFilter<PaymentType, PaymentTypeCategory> Category { get; }
        public IQueryModelMemberFilter<PaymentType, bool> IsActive { get; }
        public IQueryModelMemberFilter<PaymentType, bool> IsChangeable { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as PaymentTypeQueryFilter);
        }

        /// <summary>
        /// Lets comparisons typed as the base QueryFilter use the member-wise check; any other
        /// subclass fails the cast and compares unequal.
        /// </summary>
        public override bool Equals(QueryFilter<PaymentType> other)
        {
            return Equals(other as PaymentTypeQueryFilter);
        }

        /// <summary>
        /// Null yields false and the same instance yields true; otherwise Number, Category,
        /// IsActive and IsChangeable must each match through object.Equals, in that order.
        /// </summary>
        public bool Equals(PaymentTypeQueryFilter other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Equals(Number, other.Number)
                && Equals(Category, other.Category)
                && Equals(IsActive, other.IsActive)
                && Equals(IsChangeable, other.IsChangeable);
                
        }

        /// <summary>
        /// The unchecked block lets both the out-of-range seed cast and the repeated
        /// multiplications wrap; each step then XORs in the next member's hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ Number?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Category?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ IsActive?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ IsChangeable?.GetHashCode() ?? 0;
                return hash;
            }
        }
    }
}
