/*
 * Builds the set of customer filters a query can use. Three custom filters (card serial number,
 * expiry state, free-text search) are registered with AddFilter. Five filters on single Customer
 * members are created through GetFilterFor. Every filter uses the operation provider passed to the
 * constructor and takes the name of the property that exposes it. Two instances are equal when all
 * eight filters are pairwise equal, and GetHashCode mixes the same eight filters in the same
 * order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using System;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class CustomerQueryFilter : QueryFilter<Customer>, IEquatable<CustomerQueryFilter>
    {
        /// <summary>
        /// With no provider given, a NoOpQueryModelFilterOperationProvider serves the base and
        /// every filter.
        /// </summary>
        public CustomerQueryFilter() 
            : this(new NoOpQueryModelFilterOperationProvider())
        { }

        public CustomerQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            // Custom filters are created first and then passed to AddFilter under the same name.
            // The properties are get-only, so they can be set only here.
            CardSerialNumber = new CustomerCardSerialNumberQueryModelFilter(nameof(CardSerialNumber), operationProvider);
            AddFilter(nameof(CardSerialNumber), CardSerialNumber);

            // Each lambda picks the Customer member the filter applies to, and the type argument
            // must equal that member's type, for example decimal for CreditRate and DateTime? for
            // ExpirationTime.
            ExternalId = GetFilterFor<string>(nameof(ExternalId), x => x.ExternalId);
            CreditRate = GetFilterFor<decimal>(nameof(CreditRate), x => x.CreditRate);
            DiscountRate = GetFilterFor<DiscountRate>(nameof(DiscountRate), x => x.DiscountRate);
            IsActive = GetFilterFor<bool>(nameof(IsActive), x => x.IsActive);
            ExpirationTime = GetFilterFor<DateTime?>(nameof(ExpirationTime), x => x.ExpirationTime);

            IsExpired = new CustomerIsExpiredQueryModelFilter(nameof(IsExpired), operationProvider);
            AddFilter(nameof(IsExpired), IsExpired);

            Search = new CustomerSearchQueryModelFilter(nameof(Search), operationProvider);
            AddFilter(nameof(Search), Search);
        }
    
        public CustomerCardSerialNumberQueryModelFilter CardSerialNumber { get; }

        public IQueryModelMemberFilter<Customer, string> ExternalId { get; }

        public IQueryModelMemberFilter<Customer, decimal> CreditRate { get; }

        public IQueryModelMemberFilter<Customer, DiscountRate> DiscountRate { get; }

        public IQueryModelMemberFilter<Customer, bool> IsActive { get; }

        public IQueryModelMemberFilter<Customer, DateTime?> ExpirationTime { get; }

        public CustomerIsExpiredQueryModelFilter IsExpired { get; }

        public CustomerSearchQueryModelFilter Search { get; }

        #region Equality

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as CustomerQueryFilter);

        /// <inheritdoc />
        public override bool Equals(QueryFilter<Customer> other) => Equals(other as CustomerQueryFilter);

        /// <inheritdoc />
        public bool Equals(CustomerQueryFilter other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static object.Equals treats two null filters as equal and otherwise calls the
            // filters' own Equals. The chain stops at the first mismatch.
            return
                Equals(CardSerialNumber, other.CardSerialNumber) &&
                Equals(ExternalId, other.ExternalId) &&
                Equals(CreditRate, other.CreditRate) &&
                Equals(DiscountRate, other.DiscountRate) &&
                Equals(IsActive, other.IsActive) && Equals(ExpirationTime, other.ExpirationTime) && Equals(IsExpired, other.IsExpired) && Equals(Search, other.Search);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Seed and multiplier are fixed constants. The unchecked block lets the
                // multiplications wrap on overflow instead of throwing.
                var hashCode = (-2128831035 * 16777619);
                hashCode = (hashCode ^ CardSerialNumber?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ ExternalId?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ CreditRate?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ DiscountRate?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ IsActive?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ ExpirationTime?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ IsExpired?.GetHashCode() ?? 0) * 16777619;
                // The last filter is mixed in without the final multiplication.
                hashCode = hashCode ^ Search?.GetHashCode() ?? 0;
                return hashCode;
            }
        }

        #endregion
    }
}
