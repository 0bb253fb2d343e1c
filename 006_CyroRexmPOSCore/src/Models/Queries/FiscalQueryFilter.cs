/*
 * Gives fiscal queries one filter each for the active flag, name, type and DKP, all sharing the
 * constructor's operation provider. Equality and hashing walk those four members in one fixed
 * order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class FiscalQueryFilter : QueryFilter<Fiscal>, IEquatable<FiscalQueryFilter>
    {
        /// <summary>
        /// FiscalQuery calls this overload, so its filters always start with a new
        /// NoOpQueryModelFilterOperationProvider.
        /// </summary>
        public FiscalQueryFilter() : this(new NoOpQueryModelFilterOperationProvider()) { }

        public FiscalQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            IsActive = GetFilterFor(nameof(IsActive), (d) => d.IsActive);
            Name = GetFilterFor(nameof(Name), (d) => d.Name);
            Type = GetFilterFor(nameof(Type), (d) => d.Type);
            DKP = GetFilterFor(nameof(DKP), (d) => d.DKP);
        }

        public IQueryModelMemberFilter<Fiscal, bool> IsActive { get; }
        public IQueryModelMemberFilter<Fiscal, string> Name { get; }
        public IQueryModelMemberFilter<Fiscal, string> Type { get; }
        public IQueryModelMemberFilter<Fiscal, string> DKP { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as FiscalQueryFilter);
        }

        /// <summary>
        /// Lets code holding only the base QueryFilter reach the typed comparison; any other
        /// subclass fails the cast and is unequal.
        /// </summary>
        public override bool Equals(QueryFilter<Fiscal> other)
        {
            return Equals(other as FiscalQueryFilter);
        }

        /// <summary>
        /// Null gives false and the same reference gives true; otherwise all four member filters
        /// must match through object.Equals, checked left to right.
        /// </summary>
        public bool Equals(FiscalQueryFilter other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Equals(IsActive, other.IsActive)
                && Equals(Name, other.Name)
                && Equals(Type, other.Type)
                && Equals(DKP, other.DKP);
                
        }

        /// <summary>
        /// Folds each member's hash into a fixed seed by wrapping multiplication then XOR, in the
        /// same order Equals uses.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ IsActive?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Name?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Type?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ DKP?.GetHashCode() ?? 0;
                return hash;
            }
        }
    }
}
