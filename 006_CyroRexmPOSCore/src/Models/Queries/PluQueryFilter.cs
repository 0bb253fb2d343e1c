/*
 * Builds a filter set for Plu rows: the constructor creates one filter object per exposed property
 * and assigns it once, most through GetFilterFor from a lambda, two receipt-related ones from a
 * dotted path string. Search and stock sufficiency are custom filters, constructed with the
 * caller's operation provider and registered with AddFilter. Equality and hashing then compare
 * these filter objects property by property, so two filter sets built and set up alike can be
 * matched.
 */
using System;

using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class PluQueryFilter : QueryFilter<Plu>, IEquatable<PluQueryFilter>
    {
        /// <summary>
        /// Defaults to NoOpQueryModelFilterOperationProvider, the same provider PluQuery ends up
        /// with, because it creates its filter through this constructor.
        /// </summary>
        public PluQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        /// <summary>
        /// The provider reaches the base class before any GetFilterFor or AddFilter call below;
        /// each filter property is get-only, so this constructor is the only place it is set.
        /// </summary>
        public PluQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            Id = GetFilterFor(nameof(Id), x => x.Id);
            ArticleCategoryLabel = GetFilterFor(nameof(ArticleCategoryLabel), x => x.ArticleCategoryLabel);
            Code = GetFilterFor(nameof(Code), x => x.Code);
            Color = GetFilterFor(nameof(Color), x => x.Color);
            IsActive = GetFilterFor(nameof(IsActive), x => x.IsActive);
            IsDiscountAllowed = GetFilterFor(nameof(IsDiscountAllowed), x => x.IsDiscountAllowed);
            IsPriceFixed = GetFilterFor(nameof(IsPriceFixed), x => x.IsPriceFixed);
            IsSplittable = GetFilterFor(nameof(IsSplittable), x => x.IsSplittable);
            Name = GetFilterFor(nameof(Name), x => x.Name);
            StockName = GetFilterFor(nameof(StockName), x => x.StockName);
            Type = GetFilterFor(nameof(Type), x => x.Type);
            Unit = GetFilterFor(nameof(Unit), x => x.Unit);
            CourseNumber = GetFilterFor(nameof(CourseNumber), x => x.CourseNumber);
            VatCategory = GetFilterFor(nameof(VatCategory), x => x.VatCategory);
            // The value type is stated explicitly because a dotted path string, unlike the lambdas
            // above, gives the compiler nothing to infer it from.
            ReceiptItemPluStockName = GetFilterFor<string>(nameof(ReceiptItemPluStockName), "Receipt.PluId.StockName");
            ReceiptItemPluCode = GetFilterFor<int>(nameof(ReceiptItemPluCode), "Receipt.PluId.Code");

            // Filters on the amount nested inside StockQuantity rather than on a top-level Plu
            // member.
            StockQuantityAmount = GetFilterFor(nameof(StockQuantityAmount), x => x.StockQuantity.Value.Amount);
            // Each custom filter gets its property name twice, once in its constructor and once as
            // the AddFilter key, and shares the operation provider passed in here.
            Search = new PluSearchQueryModelFilter(nameof(Search), operationProvider);
            AddFilter(nameof(Search), Search);
            IsStockQuantitySufficient = new PluIsStockQuantitySufficientQueryModelFilter(nameof(IsStockQuantitySufficient), operationProvider);
            AddFilter(nameof(IsStockQuantitySufficient), IsStockQuantitySufficient);
        }

        public IQueryModelMemberFilter<Plu, string> Id { get; }
        public IQueryModelMemberFilter<Plu, string> ArticleCategoryLabel { get; }
        public IQueryModelMemberFilter<Plu, int> Code { get; }
        public IQueryModelMemberFilter<Plu, string> Color { get; }
        public IQueryModelMemberFilter<Plu, bool> IsActive { get; }
        public IQueryModelMemberFilter<Plu, bool> IsDiscountAllowed { get; }
        public IQueryModelMemberFilter<Plu, bool> IsPriceFixed { get; }
        public IQueryModelMemberFilter<Plu, bool> IsSplittable { get; }
        public IQueryModelMemberFilter<Plu, string> Name { get; }
        public IQueryModelMemberFilter<Plu, string> StockName { get; }
        public IQueryModelMemberFilter<Plu, PluType> Type { get; }
        public IQueryModelMemberFilter<Plu, string> Unit { get; }
        public IQueryModelMemberFilter<Plu, int?> CourseNumber { get; }
        public IQueryModelMemberFilter<Plu, byte> VatCategory { get; }
        public PluSearchQueryModelFilter Search { get; }

        public IQueryModelMemberFilter<Plu, decimal> StockQuantityAmount { get; }
        public PluIsStockQuantitySufficientQueryModelFilter IsStockQuantitySufficient { get; }

        public IQueryModelMemberFilter<Plu, string> ReceiptItemPluStockName { get; }
        public IQueryModelMemberFilter<Plu, int> ReceiptItemPluCode { get; }


        #region IEquatable

        /// <summary>
        /// Both untyped overloads cast with as, so an object of any other type becomes null and the
        /// typed Equals returns false for it.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as PluQueryFilter);
        }

        public override bool Equals(QueryFilter<Plu> other)
        {
            return Equals(other as PluQueryFilter);
        }

        /// <summary>
        /// Null is never equal; the reference check skips the member comparisons when both sides
        /// are the same instance.
        /// </summary>
        public bool Equals(PluQueryFilter other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // object.Equals treats two null members as equal and otherwise defers to the member
            // filter's own Equals. Only the properties listed here decide equality, so a filter
            // property left out of this list does not make two PluQueryFilters unequal.
            return object.Equals(this.Id, other.Id)
                && object.Equals(this.ArticleCategoryLabel, other.ArticleCategoryLabel)
                && object.Equals(this.Code, other.Code)
                && object.Equals(this.Color, other.Color)
                && object.Equals(this.IsActive, other.IsActive)
                && object.Equals(this.IsDiscountAllowed, other.IsDiscountAllowed)
                && object.Equals(this.IsPriceFixed, other.IsPriceFixed)
                && object.Equals(this.IsSplittable, other.IsSplittable)
                && object.Equals(this.Name, other.Name)
                && object.Equals(this.StockName, other.StockName)
                && object.Equals(this.Type, other.Type)
                && object.Equals(this.Unit, other.Unit)
                && object.Equals(this.CourseNumber, other.CourseNumber)

                && object.Equals(this.ReceiptItemPluStockName, other.ReceiptItemPluStockName)
                && object.Equals(this.ReceiptItemPluCode, other.ReceiptItemPluCode)
                && object.Equals(Search, other.Search)
                && object.Equals(IsStockQuantitySufficient, other.IsStockQuantitySufficient);
        }

        /// <summary>
        /// Folds each listed member filter into a running value: multiply by a fixed constant, then
        /// xor in that member's hash, so the order of the steps affects the result. The members
        /// read here are a subset of those Equals compares, so filters Equals treats as equal also
        /// hash alike, provided each member filter's Equals and GetHashCode agree.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap on overflow and lets the constant, which is
            // larger than int.MaxValue, be cast to int; outside it that cast would not compile.
            unchecked
            {
                var hashcode = (int)2166136261;
                hashcode = hashcode * 16777619 ^ Id?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ ArticleCategoryLabel?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ Code?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ Color?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ IsActive?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ IsDiscountAllowed?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ IsPriceFixed?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ IsSplittable?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ Name?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ StockName?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ Type?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ Unit?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ CourseNumber?.GetHashCode() ?? 0;

                hashcode = hashcode * 16777619 ^ Search?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ IsStockQuantitySufficient?.GetHashCode() ?? 0;
                return hashcode;
            }
        }

        #endregion
    }
}
