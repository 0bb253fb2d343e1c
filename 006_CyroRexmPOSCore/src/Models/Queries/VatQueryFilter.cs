/*
 * Holds the filterable Vat members Category and Rate, both byte values, each obtained from the
 * base class by name and selector. Equality and hashing are defined over those two member filters.
 */
using System;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class VatQueryFilter : QueryFilter<Vat>, IEquatable<VatQueryFilter>
    {
        /// <summary>
        /// The parameterless constructor supplies a NoOpQueryModelFilterOperationProvider.
        /// </summary>
        public VatQueryFilter() : this(new NoOpQueryModelFilterOperationProvider()) { }

        public VatQueryFilter(IQueryModelFilterOperationProvider operationProvider) :
            base(operationProvider)
        {
            // Both member filters are created once here and stay fixed, because the properties are
            // get-only.
            Category = GetFilterFor<byte>("Category", x => x.Category);
            Rate = GetFilterFor<byte>("Rate", x => x.Rate);
        }

        public IQueryModelMemberFilter<Vat, byte> Category { get; }
        public IQueryModelMemberFilter<Vat, byte> Rate { get; }

        #region IEquatable

        /// <summary>
        /// Objects of any other type become null through the as cast and compare unequal.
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
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Object.Equals counts two nulls as equal and otherwise defers to each member filter's
            // Equals.
            return Object.Equals(Category, other.Category)
                && Object.Equals(Rate, other.Rate);
        }

        #endregion

        #region Object
        
        public override int GetHashCode()
        {
            // unchecked lets the int seed wrap and the multiplications overflow without an
            // exception.
            unchecked
            {
                var hashCode = (int) 2166136261;
                hashCode = (hashCode * 16777619) ^ Category?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ Rate?.GetHashCode() ?? 0;
                return hashCode;
            }
        }
        #endregion
    }
}
