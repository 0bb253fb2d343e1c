/*
 * Filters fiscal queries on four members: IsActive, Name, Type and DKP. Each filter is created
 * through GetFilterFor with the provider given to the constructor and named after its property.
 * Equality and hashing cover those four filters in the same order, so a change to one list belongs
 * in the other.
 */
using FluentValidation;
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;
using CyroRex.Portos.Core.Extensions;
using System;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class FiscalQueryFilter : QueryFilter<Fiscal>, IEquatable<FiscalQueryFilter>
    {
        /// <summary>
        /// With no provider given, a NoOpQueryModelFilterOperationProvider is used.
        /// </summary>
        public FiscalQueryFilter() 
            : this(new NoOpQueryModelFilterOperationProvider())
        { }

        public FiscalQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            // Type arguments match the member types: bool for IsActive and string for the other
            // three.
            IsActive = GetFilterFor<bool>(nameof(IsActive), x => x.IsActive);
            Name = GetFilterFor<string>(nameof(Name), x => x.Name);
            Type = GetFilterFor<string>(nameof(Type), x => x.Type);
            DKP = GetFilterFor<string>(nameof(DKP), x => x.DKP);
        }
        
        public IQueryModelMemberFilter<Fiscal, bool> IsActive { get; }

        public IQueryModelMemberFilter<Fiscal, string> Name { get; }

        public IQueryModelMemberFilter<Fiscal, string> Type { get; }

        public IQueryModelMemberFilter<Fiscal, string> DKP { get; }

        #region Equality

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as FiscalQueryFilter);

        /// <inheritdoc />
        public override bool Equals(QueryFilter<Fiscal> other) => Equals(other as FiscalQueryFilter);

        /// <inheritdoc />
        public bool Equals(FiscalQueryFilter other)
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
            return Equals(IsActive, other.IsActive) && Equals(Name, other.Name) && Equals(Type, other.Type) && Equals(DKP, other.DKP);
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
                hashCode = (hashCode ^ Type?.GetHashCode() ?? 0) * 16777619;
                // DKP is mixed in last, without the final multiplication.
                hashCode = hashCode ^ DKP?.GetHashCode() ?? 0;
                return hashCode;
            }
        }

        #endregion
    }
}
