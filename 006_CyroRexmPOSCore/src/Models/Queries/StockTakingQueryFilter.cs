/*
 * Filter set for StockTaking rows: the constructor creates one member filter per exposed property,
 * mostly from lambdas, including two that reach into the creating and closing users, and two
 * item-level ones from dotted path strings. Equals compares these eight filters one by one, and
 * GetHashCode folds the same eight into a running value, so the two stay consistent as long as
 * each member filter's Equals and GetHashCode agree.
 */
using System;

using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTakingQueryFilter : QueryFilter<StockTaking>, IEquatable<StockTakingQueryFilter>
    {
        /// <summary>
        /// Defaults to NoOpQueryModelFilterOperationProvider, the provider StockTakingQuery ends up
        /// with.
        /// </summary>
        public StockTakingQueryFilter()
            : this(new NoOpQueryModelFilterOperationProvider())
        {
        }

        public StockTakingQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            Id = GetFilterFor(nameof(Id), x => x.Id);
            CreatedAt = GetFilterFor(nameof(CreatedAt), x => x.CreatedAt);
            // CreatedByUserName and ClosedByUserName filter on a member of a related user object
            // rather than a direct StockTaking member.
            CreatedByUserName = GetFilterFor(nameof(CreatedByUserName), x => x.CreatedBy.UserName);
            ClosedAt = GetFilterFor(nameof(ClosedAt), x => x.ClosedAt);
            ClosedByUserName = GetFilterFor(nameof(ClosedByUserName), x => x.ClosedBy.UserName);
            CurrencyLabel = GetFilterFor(nameof(CurrencyLabel), x => x.CurrencyLabel);
            // Item paths are dotted strings, so the value type is given explicitly; int for
            // Items.Plu.Code matches the int used for Plu codes in PluQueryFilter.
            ItemPluStockName = GetFilterFor<string>(nameof(ItemPluStockName), "Items.Plu.StockName");
            ItemPluCode = GetFilterFor<int>(nameof(ItemPluCode), "Items.Plu.Code");
        }

        public IQueryModelMemberFilter<StockTaking, string> Id { get; }
        public IQueryModelMemberFilter<StockTaking, DateTime> CreatedAt { get; }
        public IQueryModelMemberFilter<StockTaking, string> CreatedByUserName { get; }
        /// <summary>
        /// ClosedAt filters on a nullable DateTime, unlike CreatedAt.
        /// </summary>
        public IQueryModelMemberFilter<StockTaking, DateTime?> ClosedAt { get; }
        public IQueryModelMemberFilter<StockTaking, string> ClosedByUserName { get; }
        public IQueryModelMemberFilter<StockTaking, string> CurrencyLabel { get; }
        public IQueryModelMemberFilter<StockTaking, string> ItemPluStockName { get; }
        public IQueryModelMemberFilter<StockTaking, int> ItemPluCode { get; }

        #region IEquatable

        /// <summary>
        /// Both untyped overloads cast with as, so an object of any other type becomes null and
        /// compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as StockTakingQueryFilter);
        }

        public override bool Equals(QueryFilter<StockTaking> other)
        {
            return Equals(other as StockTakingQueryFilter);
        }

        public bool Equals(StockTakingQueryFilter other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // object.Equals treats two null members as equal and otherwise defers to the member
            // filter's own Equals; only the eight listed properties decide equality.
            return object.Equals(this.Id, other.Id)
                && object.Equals(this.CreatedAt, other.CreatedAt)
                && object.Equals(this.CreatedByUserName, other.CreatedByUserName)
                && object.Equals(this.ClosedAt, other.ClosedAt)
                && object.Equals(this.ClosedByUserName, other.ClosedByUserName)
                && object.Equals(this.CurrencyLabel, other.CurrencyLabel)
                && object.Equals(this.ItemPluStockName, other.ItemPluStockName)
                && object.Equals(this.ItemPluCode, other.ItemPluCode)
                ;
        }

        public override int GetHashCode()
        {
            // unchecked lets each multiply-then-xor step wrap on overflow and lets the constant
            // above int.MaxValue be cast to int; the order of the steps affects the result.
            unchecked
            {
                var hashcode = (int)2166136261;

                hashcode = hashcode * 16777619 ^ Id?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ CreatedAt?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ CreatedByUserName?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ ClosedAt?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ ClosedByUserName?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ CurrencyLabel?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ ItemPluStockName?.GetHashCode() ?? 0;
                hashcode = hashcode * 16777619 ^ ItemPluCode?.GetHashCode() ?? 0;

                return hashcode;
            }
        }

        #endregion
    }
}
