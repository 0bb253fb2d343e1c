/*
 * Defines the filter for Vat queries, with member filters for category and rate taken from
 * GetFilterFor. Equality compares both members, and the hash mixes the same two in the same order.
 */
using System;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    /// <summary>
    /// Represents a query filter for <see cref="Vat"/>.
    /// </summary>
    public class VatQueryFilter : QueryFilter<Vat>, IEquatable<VatQueryFilter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VatQueryFilter"/> class.
        /// </summary>
        public VatQueryFilter() : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VatQueryFilter"/> class.
        /// </summary> 
        public VatQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            // Both members are built from a nameof name and a selector, so a property rename
            // carries through to the name the base receives.
            Category = GetFilterFor<VatCategory>(nameof(Category), x => x.Category);
            Rate = GetFilterFor<VatRate>(nameof(Rate), x => x.Rate);
        }

        public IQueryModelMemberFilter<Vat, VatCategory> Category { get; }

        public IQueryModelMemberFilter<Vat, VatRate> Rate { get; }

        /// <summary>
        /// Anything that is not a VatQueryFilter turns into null through as and compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as VatQueryFilter);
        }

        public override bool Equals(QueryFilter<Vat> other)
        {
            return Equals(other as VatQueryFilter);
        }

        public bool Equals(VatQueryFilter other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Static object.Equals counts two null members as equal and otherwise uses the member
            // filter's Equals.
            return Equals(Category, other.Category)
                && Equals(Rate, other.Rate);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Fixed seed, then multiply and XOR per member. The unchecked block lets the
                // product wrap and lets the large constant be cast to int.
                var hashCode = (int)2166136261;
                hashCode = (hashCode * 16777619) ^ Category?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ Rate?.GetHashCode() ?? 0;

                return hashCode;
            }
        }
    }
}
