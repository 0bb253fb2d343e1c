/*
 * Defines the Company members a query can filter on, plus a free-text Search filter that spans
 * several members at once. Eleven properties are member filters taken from the base GetFilterFor,
 * each keyed by its property name with a selector for the matching Company member. Search has no
 * single member behind it, so it is built separately and registered by name. Equality compares all
 * twelve filters in declaration order, and the hash mixes them in that same order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using System;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class CompanyQueryFilter : QueryFilter<Company>, IEquatable<CompanyQueryFilter>
    {
        #region Constructor

        /// <summary>
        /// Without a provider from the caller, a NoOpQueryModelFilterOperationProvider is supplied
        /// to the main constructor.
        /// </summary>
        public CompanyQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        { }

        /// <summary>
        /// The same operationProvider passed to the base also goes to the Search filter, so member
        /// filters and the search share one provider.
        /// </summary>
        public CompanyQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            Id = GetFilterFor(nameof(Id), x => x.Id);
            CRN = GetFilterFor(nameof(CRN), x => x.CRN);
            Name = GetFilterFor(nameof(Name), x => x.Name);
            VatId = GetFilterFor(nameof(VatId), x => x.VatId);
            TaxId = GetFilterFor(nameof(TaxId), x => x.TaxId);
            Type = GetFilterFor(nameof(Type), x => x.Type);
            IsTaxPayer = GetFilterFor(nameof(IsTaxPayer), x => x.IsTaxPayer);
            IsActive = GetFilterFor(nameof(IsActive), x => x.IsActive);
            IsDefault = GetFilterFor(nameof(IsDefault), x => x.IsDefault);
            DiscountRate = GetFilterFor(nameof(DiscountRate), x => x.DiscountRate);
            DueDays = GetFilterFor(nameof(DueDays), x => x.DueDays);

            // GetFilterFor takes a member selector, so Search is constructed directly with its
            // name and provider and then handed to AddFilter under that same name.
            Search = new CompanySearchQueryModelFilter(nameof(Search), operationProvider);
            AddFilter(nameof(Search), Search);
        }

        #endregion

        #region Public properties

        public IQueryModelMemberFilter<Company, string> Id { get; }

        public IQueryModelMemberFilter<Company, string> CRN { get; }

        public IQueryModelMemberFilter<Company, string> Name { get; }

        public IQueryModelMemberFilter<Company, string> VatId { get; }

        public IQueryModelMemberFilter<Company, string> TaxId { get; }

        public IQueryModelMemberFilter<Company, CompanyType> Type { get; }

        public IQueryModelMemberFilter<Company, bool> IsTaxPayer { get; }

        public IQueryModelMemberFilter<Company, bool> IsActive { get; }

        public IQueryModelMemberFilter<Company, bool> IsDefault { get; }

        public IQueryModelMemberFilter<Company, DiscountRate> DiscountRate { get; }

        public IQueryModelMemberFilter<Company, uint?> DueDays { get; }

        /// <summary>
        /// Unlike the other properties, this exposes the concrete search filter type rather than a
        /// member-filter interface.
        /// </summary>
        public CompanySearchQueryModelFilter Search { get; }

        #endregion

        #region Base overrides

        /// <summary>
        /// Both overrides route through the typed Equals via 'as', so null or a filter of any other
        /// type compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as CompanyQueryFilter);

        public override bool Equals(QueryFilter<Company> other) => Equals(other as CompanyQueryFilter);

        public bool Equals(CompanyQueryFilter other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // The static object.Equals is used per member so a null filter on either side is
            // handled before any member filter's own Equals runs; evaluation stops at the first
            // mismatch.
            return Equals(Id, other.Id) &&
                Equals(CRN, other.CRN) &&
                Equals(Name, other.Name) &&
                Equals(VatId, other.VatId) &&
                Equals(TaxId, other.TaxId) &&
                Equals(Type, other.Type) &&
                Equals(IsTaxPayer, other.IsTaxPayer) &&
                Equals(IsActive, other.IsActive) &&
                Equals(IsDefault, other.IsDefault) &&
                Equals(DiscountRate, other.DiscountRate) &&
                Equals(DueDays, other.DueDays) &&
                Equals(Search, other.Search);
        }

        public override int GetHashCode()
        {
            // unchecked lets both the cast of the starting constant and the repeated
            // multiplications wrap instead of throwing on overflow.
            unchecked
            {
                int hash = (int)2166136261;
                hash = hash * 16777619 ^ Id?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ CRN?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ Name?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ VatId?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ TaxId?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ Type?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ IsTaxPayer?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ IsActive?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ IsDefault?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ DiscountRate?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ DueDays?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ Search?.GetHashCode() ?? 0;

                return hash;
            }
        }

        #endregion
    }
}
