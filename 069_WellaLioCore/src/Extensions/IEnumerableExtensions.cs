/*
 * Extension methods for sequences: query filtering with pagination, indexed iteration, date-range
 * filtering, read-only wrapping, and receipt arithmetic. The receipt helpers group items by VAT
 * rate and compute each rate's total from `GetVatTotalPrice`, where vouchers are capped so a
 * rate's total never drops below zero because of them. `AreDiscountsCovered` and
 * `AreVouchersCovered` check per rate that negative items have enough positive items to offset
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Services;

namespace WellaLio.Core.Extensions
{
    public static partial class IEnumerableExtensions
    {
        /// <summary>
        /// Filters first, then pages, so the third value in the result is the count of all matches
        /// and the second is only the size of the current page. Both steps are materialised so the
        /// filter predicate runs only once per item.
        /// </summary>
        public static QueryResult<IRegisterToken> Filter(this IEnumerable<IRegisterToken> self, RegisterTokenQuery query)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            if (query is null)
                throw new ArgumentNullException(nameof(query));

            IRegisterToken[] filtered = self.Where(query.Filter).ToArray();
            IRegisterToken[] paginated = query.Pagination.ApplyTo(filtered).ToArray();

            return new QueryResult<IRegisterToken>(paginated, paginated.Length, filtered.Length);
        }

        /// <summary>
        /// Delegates to the indexed overload, which performs the null check on `self`.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> self, Action<T> handler)
        {
            if (handler is null)
                throw new ArgumentNullException(nameof(handler));

            return self.ForEach((i, _) => handler(i));
        }

        /// <summary>
        /// Enumerates eagerly and returns the same sequence object, not a copy, so enumerating the
        /// result again re-enumerates the source.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> self, Action<T, Int32> handler)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            if (handler is null)
                throw new ArgumentNullException(nameof(handler));

            Int32 index = 0;
            foreach (var item in self)
            {
                handler(item, index++);
            }

            return self;
        }

        /// <summary>
        /// Uses set-based `Except`, so duplicates of the remaining items are also dropped: [1, 2,
        /// 2, 3, 3] minus 2 gives [1, 3].
        /// </summary>
        public static IEnumerable<T> Except<T>(this IEnumerable<T> self, T item)
            => self.Except(new List<T> {item});

        public static String Join(this IEnumerable<String> self, String separator)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            var array = self.ToArray();

            return String.Join(separator, array);
        }


        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return source.DistinctBy(keySelector, null);
        }


        /// <summary>
        /// `Any` starts enumerating the source, so a sequence that can only be read once is partly
        /// consumed by this check.
        /// </summary>
        public static Boolean IsNullOrEmpty<T>(this IEnumerable<T> self)
            => self is null || self.Any() == false;

        /// <summary>
        /// Both bounds are inclusive and either may be absent; with From 10:00 and To 12:00,
        /// records created at exactly 10:00 or 12:00 are kept. Filtering is deferred, so the range
        /// is read when the result is enumerated.
        /// </summary>
        public static IEnumerable<TRecord> Filter<TRecord>(this IEnumerable<TRecord> source, DateTimeOffsetRange dateTimeRange)
            where TRecord : Record
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
            if (dateTimeRange is null)
                throw new ArgumentNullException(nameof(dateTimeRange));

            if (dateTimeRange.From.HasValue)
                source = source.Where(r => r.CreateDate >= dateTimeRange.From.Value);
            if (dateTimeRange.To.HasValue)
                source = source.Where(r => r.CreateDate <= dateTimeRange.To.Value);
            return source;
        }

        public static ReadOnlyCollection<TSource> ToReadOnlyCollection<TSource>(this IEnumerable<TSource> source)
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));

            // `ToList` copies the items, so later changes to the source do not show through the
            // returned collection.
            return source.ToList().ToReadOnlyCollection();
        }

        /// <summary>
        /// Wraps the list without copying, so later changes to the list are visible through the
        /// returned collection.
        /// </summary>
        public static ReadOnlyCollection<TSource> ToReadOnlyCollection<TSource>(this IList<TSource> source) => new ReadOnlyCollection<TSource>(source);


        internal static Boolean HasAnyVatRate(this IEnumerable<ReceiptItem> self, VatRate vatRate)
            => self.Any(i => i.VatRate == vatRate);

        internal static Boolean AllHaveVatRate(this IEnumerable<ReceiptItem> self, VatRate vatRate)
            => self.All(i => i.VatRate == vatRate);

        internal static Amount GetTotalAmountForVatRate(this IEnumerable<ReceiptItem> self, VatRate v)
            => (Amount) self.GetVatTotalPrice(v);

        /// <summary>
        /// Vouchers are capped per rate, not across the receipt: items of 100 and a voucher of -150
        /// at one rate give 0, and items of 50 at another rate give 50, so the total is 50, not 0.
        /// </summary>
        public static Amount GetTotalAmount(this IEnumerable<ReceiptItem> self)
            => (Amount) self.GroupBy(i => i.VatRate).Sum(g => self.GetVatTotalPrice(g.Key));

        private static Decimal GetVatTotalPrice(this IEnumerable<ReceiptItem> self, VatRate vatRate)
            => self.GetVatTotalPrice(i => i.VatRate == vatRate);

        /// <summary>
        /// Result is the sum of non-voucher prices minus the voucher amount, capped at that sum.
        /// Example: item 100, discount -20, voucher -100 gives 80 - min(100, 80) = 0. If the
        /// non-voucher sum is -10, the cap is 0 and the result stays -10.
        /// </summary>
        private static Decimal GetVatTotalPrice(this IEnumerable<ReceiptItem> self, Func<ReceiptItem, Boolean> filter)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            ReceiptItem[] filtered = self.Where(filter).ToArray();

            if (filtered.Length == 0)
            {
                return Decimal.Zero;
            }

            var itemsTotal = filtered.Where(i => i.Type != ReceiptItemType.Voucher).Sum(i => (Decimal) i.Price);
            var vouchersTotal = filtered.Where(i => i.Type == ReceiptItemType.Voucher).Sum(i => (Decimal) i.Price);

            var result = itemsTotal;

            var maxVouchers = Math.Max(itemsTotal, Decimal.Zero);
            // `Math.Abs` makes vouchers reduce the total whether their prices are stored as
            // negative or positive.
            var effectiveVouchers = Math.Min(Math.Abs(vouchersTotal), maxVouchers);

            result -= effectiveVouchers;
            return result;
        }

        /// <summary>
        /// For each rate, the absolute sum of discounts must not exceed the sum of all
        /// positive-priced items of that rate: a discount of -30 against items of 20 returns false.
        /// One uncovered rate is enough to fail.
        /// </summary>
        internal static Boolean AreDiscountsCovered(this IEnumerable<ReceiptItem> self)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            ReceiptItem[] items = self.ToArray();

            foreach (IGrouping<VatRate, ReceiptItem> grouping in items.GroupBy(i => i.VatRate))
            {
                var discount = grouping.Where(i => i.Type == ReceiptItemType.Discount).Sum(i => (Decimal) i.Price);
                // Counts any item type with a price above zero, not only `Positive` items.
                var positive = grouping.Where(i => i.Price > (Amount) Decimal.Zero).Sum(i => (Decimal) i.Price);

                if (Math.Abs(discount) > positive)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only checks that each rate with a voucher has at least one positive-priced item; amounts
        /// are not compared here.
        /// </summary>
        internal static Boolean AreVouchersCovered(this IEnumerable<ReceiptItem> self)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            foreach (IGrouping<VatRate, ReceiptItem> grouping in self.GroupBy(i => i.VatRate))
            {
                Boolean hasVoucher = grouping.Any(i => i.Type == ReceiptItemType.Voucher);
                Boolean hasPositiveItem = grouping.Any(i => i.Price > (Amount) Decimal.Zero);

                if (hasVoucher && hasPositiveItem == false)
                    return false;
            }

            return true;
        }


        public static Amount GetTotalAmount(this IEnumerable<ReceiptPayment> self) => (Amount) self.Sum(p => (decimal) p.Amount);

        /// <summary>
        /// `pagination` is not null-checked here and is passed straight to `ApplyTo`.
        /// </summary>
        public static IEnumerable<T> Paginate<T>(this IEnumerable<T> self, Pagination pagination)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            return pagination.ApplyTo(self);
        }
    }
}
