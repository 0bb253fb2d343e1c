/*
 * Provides active-flag, name, type and address filters for order endpoints, each bound to the
 * shared operation provider. Equals and GetHashCode visit those four members in the same order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class OrderEndpointQueryFilter : QueryFilter<OrderEndpoint>, IEquatable<OrderEndpointQueryFilter>
    {
        /// <summary>
        /// OrderEndpointQuery builds its filter through this overload, so a new
        /// NoOpQueryModelFilterOperationProvider is always used there.
        /// </summary>
        public OrderEndpointQueryFilter() : this(new NoOpQueryModelFilterOperationProvider()) { }

        public OrderEndpointQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            IsActive = GetFilterFor(nameof(IsActive), (d) => d.IsActive);
            Name = GetFilterFor(nameof(Name), (d) => d.Name);
            Type = GetFilterFor(nameof(Type), (d) => d.Type);
            Address = GetFilterFor(nameof(Address), (d) => d.Address);
        }

        public IQueryModelMemberFilter<OrderEndpoint, bool> IsActive { get; }
        public IQueryModelMemberFilter<OrderEndpoint, string> Name { get; }
        public IQueryModelMemberFilter<OrderEndpoint, string> Type { get; }
        public IQueryModelMemberFilter<OrderEndpoint, string> Address { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as OrderEndpointQueryFilter);
        }

        /// <summary>
        /// Handles comparisons through the base type; other QueryFilter subclasses become null
        /// under the cast and compare unequal.
        /// </summary>
        public override bool Equals(QueryFilter<OrderEndpoint> other)
        {
            return Equals(other as OrderEndpointQueryFilter);
        }

        /// <summary>
        /// Returns false for null and true for the same instance; otherwise IsActive, Name, Type
        /// and Address must all match through object.Equals, in that order.
        /// </summary>
        public bool Equals(OrderEndpointQueryFilter other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Equals(IsActive, other.IsActive)
                && Equals(Name, other.Name)
                && Equals(Type, other.Type)
                && Equals(Address, other.Address);
                
        }

        /// <summary>
        /// Multiplies with wraparound and XORs in each member's hash in turn, following the Equals
        /// order so equal filters combine the same inputs.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ IsActive?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Name?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Type?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Address?.GetHashCode() ?? 0;
                return hash;
            }
        }
    }
}
