/*
 * Filter set for Role holding member filters on Name and Label, both created in the constructor;
 * equality and hashing combine exactly those two filters.
 */
using System;

using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class RoleQueryFilter : QueryFilter<Role>, IEquatable<RoleQueryFilter>
    {
        public RoleQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        public RoleQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            Name = GetFilterFor(nameof(Name), x => x.Name);
            Label = GetFilterFor(nameof(Label), x => x.Label);
         }

        public IQueryModelMemberFilter<Role, string> Name { get; }
        public IQueryModelMemberFilter<Role, string> Label { get; }

        #region IEquatable

        /// <summary>
        /// Objects of any other type become null through as and so compare unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as RoleQueryFilter);
        }

        public override bool Equals(QueryFilter<Role> other)
        {
            return Equals(other as RoleQueryFilter);
        }

        public bool Equals(RoleQueryFilter other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // object.Equals treats two null members as equal and otherwise defers to the member
            // filter's own Equals.
            return object.Equals(this.Name, other.Name)
                && object.Equals(this.Label, other.Label);
        }

        public override int GetHashCode()
        {
            // The running value is multiplied by a fixed constant before each member's hash is
            // xored in, so Name and Label land in different positions; unchecked lets the product
            // wrap and lets the constant above int.MaxValue be cast to int.
            unchecked
            {
                var hashcode = (int)2166136261;
                
                hashcode = hashcode * 16777619 ^ Name?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ Label?.GetHashCode() ?? 0;
                
                return hashcode;
            }
        }

        #endregion
    }
}
