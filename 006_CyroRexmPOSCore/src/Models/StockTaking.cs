/*
 * Versionable stock-taking document keyed by Id. It holds the counted items, who opened and closed
 * it and when, and the currency label used for totals. Open or closed status is derived from
 * ClosedAt and ClosedBy, and the purchase and retail money deltas are sums over the items.
 */
namespace CyroRex.mPOS.Core.Models
{
    using Math;
    using Math.Extensions;
    using Extensions;
    using System;
    using System.ComponentModel.DataAnnotations;
    using Validators;

    public sealed class StockTaking : VersionableModel<string>
    {
        private static readonly StockTakingValidator validator = new StockTakingValidator();

        private string id;
        private DateTime createdAt;
        private DateTime? closedAt;
        private UserInfo createdBy;
        private UserInfo closedBy;
        private string currencyLabel;
        private StockTakingItems items;

        public StockTaking()
            : base(validator)
        {
            // A new instance starts with an empty list; the setter can still replace it with null.
            items = new StockTakingItems();
        }

        [Key]
        public string Id
        {
            get { return id; }
            set { SetValue(ref id, value); }
        }

        public DateTime CreatedAt
        {
            get { return createdAt; }
            set { SetValue(ref createdAt, value); }
        }

        public DateTime? ClosedAt
        {
            get { return closedAt; }
            set { SetValue(ref closedAt, value); }
        }

        public UserInfo CreatedBy
        {
            get { return createdBy; }
            set { SetValue(ref createdBy, value); }
        }

        public UserInfo ClosedBy
        {
            get { return closedBy; }
            set { SetValue(ref closedBy, value); }
        }

        public string CurrencyLabel
        {
            get { return currencyLabel; }
            set { SetValue(ref currencyLabel, value); }
        }

        public StockTakingItems Items
        {
            get { return items; }
            set { SetValue(ref items, value); }
        }

        public bool IsClosed
        {
            get
            {
                // ClosedBy and ClosedAt must be set together. Exactly one of them being set makes
                // the status undefined and throws, as with a ClosedAt and a null ClosedBy.
                if ((ClosedBy != null) ^ ClosedAt.HasValue)
                    throw new InvalidOperationException("Cannot determine whether stock transfer is closed.");

                return ClosedAt.HasValue;
            }
        }

        /// <summary>
        /// Inherits the throw of IsClosed when ClosedAt and ClosedBy disagree.
        /// </summary>
        public bool IsOpened => !IsClosed;

        public Money AmountDeltaInPurchasePrice
        {
            // Items without an actual quantity have a null delta, which is replaced by
            // Money.Create(CurrencyLabel) so no null reaches SumOrDefault.
            get { return Items.SumOrDefault(i => i.AmountDeltaInPurchasePrice ?? Money.Create(CurrencyLabel), CurrencyLabel); }
        }

        public Money AmountDeltaInRetailPrice
        {
            get { return Items.SumOrDefault(i => i.AmountDeltaInRetailPrice ?? Money.Create(CurrencyLabel), CurrencyLabel); }
        }

        public override string GetId()
        {
            return Id;
        }
    }
}
