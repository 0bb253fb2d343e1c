/*
 * Defines the filter for Zone queries, with string member filters for the name and the default
 * fiscal name. Equality compares these two members, and the hash mixes the same pair in the same
 * order.
 */
using System;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    /// <summary>
    /// Represents a query filter for <see cref="Zone"/>.
    /// </summary>
    public class ZoneQueryFilter : QueryFilter<Zone>, IEquatable<ZoneQueryFilter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneQueryFilter"/> class.
        /// </summary>
        public ZoneQueryFilter() : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneQueryFilter"/> class.
        /// </summary> 
        public ZoneQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            // Members come from GetFilterFor with a nameof name and a selector, so property
            // renames carry through to the names the base receives.
            Name = GetFilterFor<string>(nameof(Name), x => x.Name);
            DefaultFiscalName = GetFilterFor<string>(nameof(DefaultFiscalName), x => x.DefaultFiscalName);
        }

        public IQueryModelMemberFilter<Zone, string> Name { get; }

        public IQueryModelMemberFilter<Zone, string> DefaultFiscalName { get; }

        /// <summary>
        /// As in the other filters, a non-ZoneQueryFilter object becomes null through as and
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as ZoneQueryFilter);
        }

        /// <summary>
        /// Base-typed comparisons are sent to the typed overload below.
        /// </summary>
        public override bool Equals(QueryFilter<Zone> other)
        {
            return Equals(other as ZoneQueryFilter);
        }

        public bool Equals(ZoneQueryFilter other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two null members count as equal; otherwise the member filter's own Equals decides.
            return Equals(Name, other.Name)
                && Equals(DefaultFiscalName, other.DefaultFiscalName);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Fixed seed, then multiply and XOR per member. Unchecked lets the arithmetic wrap
                // and lets the constant be cast to int.
                var hashCode = (int)2166136261;
                hashCode = (hashCode * 16777619) ^ Name?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ DefaultFiscalName?.GetHashCode() ?? 0;

                return hashCode;
            }
        }
    }
}
