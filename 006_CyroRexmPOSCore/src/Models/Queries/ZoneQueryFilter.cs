/*
 * Holds the filterable Zone members Name and DefaultFiscalName, each obtained from the base class
 * by member name and selector. Equality and hashing are defined over those two member filters.
 */
using System;
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class ZoneQueryFilter : QueryFilter<Zone>, IEquatable<ZoneQueryFilter>
    {
        /// <summary>
        /// The parameterless constructor supplies a NoOpQueryModelFilterOperationProvider.
        /// </summary>
        public ZoneQueryFilter() : this(new NoOpQueryModelFilterOperationProvider()) { }

        public ZoneQueryFilter(IQueryModelFilterOperationProvider operationProvider) :
            base(operationProvider)
        {
            // Both member filters are created once here and cannot be replaced later, because the
            // properties are get-only.
            Name = GetFilterFor<string>("Name", x => x.Name);
            DefaultFiscalName = GetFilterFor<string>("DefaultFiscalName", x => x.DefaultFiscalName);
        }

        public IQueryModelMemberFilter<Zone, string> Name { get; }
        public IQueryModelMemberFilter<Zone, string> DefaultFiscalName { get; }

        #region IEquatable

        /// <summary>
        /// Objects of any other type become null through the as cast and compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as ZoneQueryFilter);
        }

        public override bool Equals(QueryFilter<Zone> other)
        {
            return Equals(other as ZoneQueryFilter);
        }

        public bool Equals(ZoneQueryFilter other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // Object.Equals counts two nulls as equal and otherwise defers to each member filter's
            // own Equals.
            return Object.Equals(Name, other.Name)
                && Object.Equals(DefaultFiscalName, other.DefaultFiscalName);
        }

        #endregion

        #region Object
        
        public override int GetHashCode()
        {
            // unchecked lets the int seed wrap and the multiplications overflow without throwing.
            unchecked
            {
                var hashCode = (int) 2166136261;
                hashCode = (hashCode * 16777619) ^ Name?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ DefaultFiscalName?.GetHashCode() ?? 0;
                return hashCode;
            }
        }
        #endregion
    }
}
