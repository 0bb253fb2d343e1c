/*
 * Extension methods over sequences: general helpers for joining, indexed iteration, read-only
 * wrapping, null-or-empty tests and pagination, plus receipt rules. Register tokens are filtered
 * by the query's filter and then paged, and the result reports both the page size and the full
 * match count. Receipt items feed validation predicates and totals. ToVatRatesTaxSummary calls
 * ContainsVoucherApplicationResultingToZeroAmount, which relies on GetTotalAmount, so a voucher
 * that cancels the whole receipt zeroes every rate's amount. Many methods throw
 * ArgumentNullException on a null sequence; the receipt predicates and total helpers leave that to
 * LINQ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Services;

namespace WellaLio
{
    public static partial class IEnumerableExtensions
    {
        public static QueryResult<IRegisterToken> Filter(this IEnumerable<IRegisterToken> self, RegisterTokenQuery query)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            if (query is null)
                throw new ArgumentNullException(nameof(query));

            // The matches are materialized so the filter runs once per item and the full match
            // count survives paging.
            var filtered = self.Where(query.Filter.Matches).ToArray();
            var result = query.Pagination.ApplyTo(filtered).ToArray();

            // The second argument is the page's item count and the third is the count of all
            // matches; if 23 tokens match and the page yields 10 of them, this passes 10 and 23.
            return new QueryResult<IRegisterToken>(result, result.Length, filtered.Length);
        }

        public static string Join(this IEnumerable<string> self, string separator)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            var array = self.ToArray();

            return string.Join(separator, array);
        }

        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> self, Action<T> handler)
        {
            if (handler is null)
                throw new ArgumentNullException(nameof(handler));

            // The handler is checked here so a null one is reported before the sequence; the
            // indexed overload then does the iteration and the check of self.
            return self.ForEach((item, _) => handler(item));
        }

        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> self, Action<T, int> handler)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            if (handler is null)
                throw new ArgumentNullException(nameof(handler));

            int i = 0;
            // Enumeration is eager and the index starts at 0; the same sequence is returned, not a
            // copy, so a lazy source is enumerated again by whoever consumes the return value.
            foreach (var item in self)
                handler(item, i++);

            return self;
        }

        // Distinct by method polyfilled from .net5-preview2
        // Ref: https://github.com/dotnet/runtime/blob/v5.0.0-preview.2.20120.6/src/libraries/System.Linq/src/System/Linq/DistinctBy.cs
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector) =>
            source.DistinctBy(keySelector, null);

        /// <summary>
        /// Determines whether the specified sequence is null or empty.
        /// </summary>
        /// <typeparam name="T">The type of the elements of sequence.</typeparam>
        /// <param name="self">The sequence to check for null reference or no elements.</param>
        /// <returns>True if <paramref name="self"/> is either null or empty; otherwise, false.</returns>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> self) =>
            self is null || self.Any() is not true;

        public static IEnumerable<TRecord> Filter<TRecord>(this IEnumerable<TRecord> source, DateTimeOffsetRange dateTimeRange)
            where TRecord : Record
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));

            if (dateTimeRange is null)
                throw new ArgumentNullException(nameof(dateTimeRange));

            // Both bounds are optional and inclusive, and with neither set the source comes back
            // unfiltered. The filters are deferred, so the range is read only when the result is
            // enumerated.
            if (dateTimeRange.From.HasValue)
                source = source.Where(p => p.CreateDate >= dateTimeRange.From.Value);

            if (dateTimeRange.To.HasValue)
                source = source.Where(p => p.CreateDate <= dateTimeRange.To.Value);

            return source;
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<TSource> ToReadOnlyCollection<TSource>(
                this IEnumerable<TSource> source)
        {
            if (source is null)
                throw new ArgumentNullException(nameof(source));
                        
            // An existing ReadOnlyCollection is returned as is, and an IList is wrapped without
            // copying, so later changes to that list show through. Any other sequence is first
            // copied into a new list.
            if (source is System.Collections.ObjectModel.ReadOnlyCollection<TSource> collection)
                return collection;
            
            if (source is IList<TSource> list)
                return new System.Collections.ObjectModel.ReadOnlyCollection<TSource>(list);
            
            return source.ToList().AsReadOnly();
        }

        public static System.Collections.ObjectModel.ReadOnlyCollection<TSource> ToReadOnlyCollection<TSource>(
                this IList<TSource> source)
        {
            // Wraps without copying. An argument typed as a list binds here even when it is
            // already a ReadOnlyCollection, so it gets wrapped again. A null list makes the
            // ReadOnlyCollection constructor throw ArgumentNullException.
            return new System.Collections.ObjectModel.ReadOnlyCollection<TSource>(source);
        }

        internal static bool HasItemOfType(this IEnumerable<ReceiptItem> s, ReceiptItemType type)
        {
            return s.Any(p => p.Type == type);
        }

        internal static bool HasItemWithVatRate(this IEnumerable<ReceiptItem> s, VatRate rate)
        {
            return s.Any(p => p.VatRate == rate);
        }

        internal static bool AllVatRateZeroOrNone(this IEnumerable<ReceiptItem> s)
        {
            // On an empty sequence All returns true.
            return s.All(p => p.VatRate == VatRate.Zero || p.VatRate == VatRate.None);
        }

        /// <summary>
        /// Counts
        /// - summary of amounts per VatRate
        /// </summary>        
        public static VatRatesTaxSummary ToVatRatesTaxSummary(this IEnumerable<ReceiptItem> items)
        {
            if (items is null)
                throw new ArgumentNullException(nameof(items));

            // Computed once up front because it depends on the total of the whole receipt, not on
            // any single rate group.
            var containsVoucherApplicationResultingToZeroAmount = items.ContainsVoucherApplicationResultingToZeroAmount();

            // One summary is made per distinct VatRate present, summing signed prices, so prices
            // of 100 and -20 at one rate give 80. When vouchers zero the receipt, each rate still
            // appears but with amount 0.
            var list = items
                .GroupBy(p => p.VatRate)
                .Select(s => new VatRateTaxSummary(
                                totalAmount: containsVoucherApplicationResultingToZeroAmount
                                     ? (Amount)0m
                                     : (Amount)s.Sum(p => (decimal)p.Price),
                                rate: s.Key))
                .ToList();

            return new VatRatesTaxSummary(list);
        }

        /// <summary>
        /// Check whether the amount is deducted by voucher to zero, when vouchers
        /// are added before everything else.
        /// This is outside of logic of 'ToVatRatesTaxSummary()' method, as it must calculate
        /// all applications to determine whether amount is reduced to zero or not.
        /// </summary>        
        public static bool ContainsVoucherApplicationResultingToZeroAmount(this IEnumerable<ReceiptItem> items)
        {
            // vatRatesTaxSummary holds only a flag that at least one voucher item is present.
            var vatRatesTaxSummary = items
                                        .Where(p => p.Type == ReceiptItemType.Voucher)
                                        .Any();

            // For example, items summing to 50 with a voucher of -60 give a total of 0, so this
            // returns true.
            return vatRatesTaxSummary && items.GetTotalAmount().IsZero;
        }

        /// <summary>
        /// Provides the total amount, subtracting vouchers and deductions.
        /// </summary>        
        public static Amount GetTotalAmount(this IEnumerable<ReceiptItem> self)
        {
            // Non-voucher prices are summed with their signs, and voucher prices are summed
            // separately.
            decimal totalAmount = self
                    .Where(p => p.Type != ReceiptItemType.Voucher)
                    .Sum(p => (decimal)p.Price);

            decimal totalVouchers = self
                    .Where(p => p.Type == ReceiptItemType.Voucher)
                    .Sum(p => (decimal)p.Price);

            // The voucher is taken by absolute value and capped at the non-negative remainder.
            // Items of 50 with a voucher of -80 give min(80, 50) = 50 and a result of 0. A
            // negative non-voucher sum such as -10 gives a cap of 0, so -10 is returned unchanged.
            decimal totalAmountResult = Math.Max(totalAmount, 0);
            decimal totalVouchersWithSign = Math.Min(Math.Abs(totalVouchers), totalAmountResult);

            return (Amount)(totalAmount - totalVouchersWithSign);
        }

        /// <summary>
        /// Checks whether all grouped items by VatRate have their summary bigger (or the same) then discounts.
        /// Which means that 'total(Items) - discounts' is positive or zero.
        /// </summary>        
        internal static bool VatRateTotalsConsistent(this IEnumerable<ReceiptItem> s)
        {
            if (s is null)
                throw new ArgumentNullException(nameof(s));

            foreach (var group in s.GroupBy(p => p.VatRate))
            {
                // Only positive prices count toward a group's total, while discount items are
                // summed with their signs and compared by absolute value. A group with 30 in sales
                // and a discount of -40 fails because 40 > 30. Each rate is checked on its own,
                // and an empty sequence is consistent.
                var total = (Amount)group.Where(p => p.Price > (Amount)0m).Sum(p => (decimal)p.Price);
                var discount = (Amount)group.Where(p => p.Type == ReceiptItemType.Discount).Sum(p => (decimal)p.Price);

                if ((Amount)Math.Abs((decimal)discount) > total)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// At least one positive sale should be added when an advance is added.
        /// </summary>        
        internal static bool AdvanceRequiresPositive(this IEnumerable<ReceiptItem> s)
        {
            if (s is null)
                throw new ArgumentNullException(nameof(s));
            // Without an Advance item this is always true.
            return s.Any(p => p.Type == ReceiptItemType.Advance)
                        ? s.Any(p => p.Type == ReceiptItemType.Positive)
                        : true;
        }

        internal static bool IsVoucherCombinationValid(this IEnumerable<ReceiptItem> s)
        {
            // The checks run in order: no voucher means valid; a voucher needs a Positive item;
            // and every item must be Positive, Discount or Voucher, so a Returned or Advance item
            // next to a voucher fails.
            if (s.Any(p => p.Type == ReceiptItemType.Voucher) is false)
                return true;

            if (s.Any(p => p.Type == ReceiptItemType.Positive) is false)
                return false;

            if (s.All(p => p.Type == ReceiptItemType.Positive
                        || p.Type == ReceiptItemType.Discount
                        || p.Type == ReceiptItemType.Voucher) is false)
                return false;

            return true;
        }

        public static Amount GetTotalAmount(this IEnumerable<ReceiptPayment> self)
        {
            // A plain signed sum of payment amounts, which is 0 for an empty sequence.
            return (Amount)self.Sum(p => (decimal)p.Amount);
        }

        public static IEnumerable<T> Paginate<T>(this IEnumerable<T> self, Pagination pagination)
        {
            if (self is null)
                throw new ArgumentNullException(nameof(self));

            // pagination is not null-checked here.
            return pagination.ApplyTo(self);
        }
    }
}
