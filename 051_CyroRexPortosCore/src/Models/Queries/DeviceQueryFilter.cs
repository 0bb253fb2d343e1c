/*
 * Filters device queries on three members: IsActive, Name and EnvName. Each filter is created
 * through GetFilterFor with the provider given to the constructor and named after its property.
 * Equality and hashing cover those three filters in the same order.
 */
using FluentValidation;
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;
using CyroRex.Portos.Core.Extensions;
using System;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class DeviceQueryFilter : QueryFilter<Device>, IEquatable<DeviceQueryFilter>
    {
        /// <summary>
        /// With no provider given, a NoOpQueryModelFilterOperationProvider is used.
        /// </summary>
        public DeviceQueryFilter() 
            : this(new NoOpQueryModelFilterOperationProvider())
        { }

        public DeviceQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            // Type arguments match the member types: bool for IsActive and string for both names.
            IsActive = GetFilterFor<bool>(nameof(IsActive), x => x.IsActive);
            Name = GetFilterFor<string>(nameof(Name), x => x.Name);
            EnvName = GetFilterFor<string>(nameof(EnvName), x => x.EnvName);
        }
        
        public IQueryModelMemberFilter<Device, bool> IsActive { get; }

        public IQueryModelMemberFilter<Device, string> Name { get; }

        public IQueryModelMemberFilter<Device, string> EnvName { get; }

        #region Equality

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as DeviceQueryFilter);

        /// <inheritdoc />
        public override bool Equals(QueryFilter<Device> other) => Equals(other as DeviceQueryFilter);

        /// <inheritdoc />
        public bool Equals(DeviceQueryFilter other)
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
            // filters' own Equals.
            return Equals(IsActive, other.IsActive) && Equals(Name, other.Name) && Equals(EnvName, other.EnvName);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Fixed seed and multiplier are used, and overflow wraps inside the unchecked
                // block.
                var hashCode = (-2128831035 * 16777619);
                hashCode = (hashCode ^ IsActive?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ Name?.GetHashCode() ?? 0) * 16777619;
                // EnvName is mixed in last, without the final multiplication.
                hashCode = hashCode ^ EnvName?.GetHashCode() ?? 0;
                return hashCode;
            }
        }

        #endregion
    }
}
