/*
 * Exposes active-flag, name and environment-name filters for devices and compares two filter sets
 * member by member, with a hash that mixes the same three members in the same order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class DeviceQueryFilter : QueryFilter<Device>, IEquatable<DeviceQueryFilter>
    {
        /// <summary>
        /// DeviceQuery relies on this constructor, so its filter always receives a new
        /// NoOpQueryModelFilterOperationProvider.
        /// </summary>
        public DeviceQueryFilter() : this(new NoOpQueryModelFilterOperationProvider()) { }

        public DeviceQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            IsActive = GetFilterFor(nameof(IsActive), (d) => d.IsActive);
            Name = GetFilterFor(nameof(Name), (d) => d.Name);
            EnvName = GetFilterFor(nameof(EnvName), (d) => d.EnvName);
        }

        public IQueryModelMemberFilter<Device, bool> IsActive { get; }
        public IQueryModelMemberFilter<Device, string> Name { get; }
        public IQueryModelMemberFilter<Device, string> EnvName { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeviceQueryFilter);
        }

        public override bool Equals(QueryFilter<Device> other)
        {
            return Equals(other as DeviceQueryFilter);
        }

        /// <summary>
        /// A null argument is unequal and the same instance is equal at once; otherwise IsActive,
        /// Name and EnvName must each match through object.Equals.
        /// </summary>
        public bool Equals(DeviceQueryFilter other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Equals(IsActive, other.IsActive)
                && Equals(Name, other.Name)
                && Equals(EnvName, other.EnvName);
                
        }

        /// <summary>
        /// Each step multiplies with wraparound and XORs in the next member's hash; the order
        /// matches Equals so equal sets mix the same values.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ IsActive?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Name?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ EnvName?.GetHashCode() ?? 0;
                return hash;
            }
        }
    }
}
