/*
 * Helpers for Money and MoneyInfo arithmetic. Discount and VAT conversions pass the amount and
 * rate to DecimalHelper, then build a new Money that keeps the source's currency label. Nullable
 * addition and subtraction treat a missing operand as absent rather than as zero. Summation folds
 * a sequence with the type's own + operator and returns null for an empty sequence. The
 * OrCreateDefault variants turn that null into a zero Money in a given currency, and nullable
 * sequences are first reduced to their present values by SelectValue.
 */
using CyroRex.Math.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Math
{
    /// <summary>
    /// Extension methods for money and money arithmetic.
    /// </summary>
    public static class MoneyExtensions
    {
        /// <summary>
        /// Checks if the current instance of <see cref="Money"/> is equal to default.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        internal static bool EqualsDefault(this Money self)
            => self == default;

        public static Money IncludeDiscount(this Money self, decimal discountRate)
        {
            var amount = DecimalHelper.GetAmountOfPercentageDecrease(self.Amount, discountRate);

            return new Money(amount, self.CurrencyLabel);
        }

        public static Money ExcludeDiscount(this Money self, decimal discountRate)
        {
            // Only a rate of exactly 100 is rejected here. Every other rate goes straight to the
            // helper.
            if (discountRate == 100m) throw new ArgumentOutOfRangeException(nameof(discountRate));

            var amount = DecimalHelper.GetOriginalAmountOfPercentageDecrease(self.Amount, discountRate);

            return new Money(amount, self.CurrencyLabel);
        }

        /// <summary>
        /// Same result as ToTotalAmountFromVatBaseAmount, under a shorter name that pairs with
        /// IncludeDiscount.
        /// </summary>
        public static Money IncludeVat(this Money self, decimal vatRate)
            => self.ToTotalAmountFromVatBaseAmount(vatRate);

        /// <summary>
        /// Same result as ToVatBaseAmountFromTotalAmount, under a shorter name that pairs with
        /// ExcludeDiscount.
        /// </summary>
        public static Money ExcludeVat(this Money self, decimal vatRate)
            => self.ToVatBaseAmountFromTotalAmount(vatRate);

        public static Money ToTotalAmountFromVatBaseAmount(this Money vatBaseAmount, decimal vatRate)
        {
            var amount = DecimalHelper.GetAmountOfPercentageIncrease(vatBaseAmount.Amount, vatRate);

            return new Money(amount, vatBaseAmount.CurrencyLabel);
        }

        public static Money ToVatBaseAmountFromTotalAmount(this Money totalAmount, decimal vatRate)
        {
            var amount = DecimalHelper.GetOriginalAmountOfPercentageIncrease(totalAmount.Amount, vatRate);

            return new Money(amount, totalAmount.CurrencyLabel);
        }

        /// <summary>
        /// Finds the VAT inside a gross total by first recovering the base, then taking the
        /// difference.
        /// </summary>
        public static Money ToVatAmountFromTotalAmount(this Money totalAmount, decimal vatRate)
        {
            var total = totalAmount.Amount;
            var original = DecimalHelper.GetOriginalAmountOfPercentageIncrease(total, vatRate);

            // Because the VAT is taken as a difference, base plus VAT adds back to the total,
            // whatever rounding the helper applies to the base.
            var vat = total - original;

            return new Money(vat, totalAmount.CurrencyLabel);
        }

        /// <summary>
        /// Unlike ToVatAmountFromTotalAmount, the VAT here is taken directly as a percentage of the
        /// base, with no subtraction.
        /// </summary>
        public static Money ToVatAmountFromVatBaseAmount(this Money baseAmount, decimal vatRate)
        {
            var vat = DecimalHelper.GetPercentageAmountOf(baseAmount.Amount, vatRate);

            return new Money(vat, baseAmount.CurrencyLabel);
        }

        #region Addition

        /// <summary>
        /// A null operand is skipped rather than read as zero. Null plus 5 gives 5, and only two
        /// nulls give null.
        /// </summary>
        public static Money? Add(this Money? self, Money? other)
        {
            if (self != null && other != null)
                return self.Value + other.Value;
            else if (self != null)
                return self;
            else if (other != null)
                return other;

            return null;
        }

        #endregion

        #region Subtraction

        /// <summary>
        /// If self is null, the result is the negated other. Null minus 5 gives -5, and two nulls
        /// give null.
        /// </summary>
        public static Money? Subtract(this Money? self, Money? other)
        {
            if (self != null && other != null)
                return self.Value - other.Value;
            else if (self != null)
                return self;
            else if (other != null)
                return -other.Value;

            return null;
        }

        #endregion

        public static bool HasZeroAmount(this Money self)
            => self.Amount == decimal.Zero;

        public static bool HasZeroAmount(this MoneyInfo self)
            => self.Amount == decimal.Zero;

        #region Summation

        public static Money? Sum<TSource>(this IEnumerable<TSource> self, Func<TSource, Money> selector)
            => self.Select(selector).Sum();

        public static Money? Sum(this IEnumerable<Money> self)
        {
            // The check runs when the method is called, because the method is not an iterator.
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            Money? result = null;

            // The first element seeds the result instead of a zero start, so no currency has to be
            // assumed. An empty sequence leaves the result null.
            foreach (var amount in self)
            {
                if (result == null)
                    result = amount;
                else
                    result += amount;
            }

            return result;
        }

        /// <summary>
        /// The default currency is used only when the sequence is empty. Otherwise the currency
        /// comes from the summed elements.
        /// </summary>
        public static Money SumOrCreateDefault(this IEnumerable<Money> self, string defaultCurrencyLabel)
        {
            var total = self.Sum();

            if (total == null)
                return Money.CreateZero(defaultCurrencyLabel);

            return total.Value;
        }

        public static MoneyInfo? Sum<TSource>(this IEnumerable<TSource> self, Func<TSource, MoneyInfo> selector)
            => self.Select(selector).Sum();

        public static MoneyInfo? Sum(this IEnumerable<MoneyInfo> self)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            MoneyInfo? result = null;

            foreach (var amount in self)
            {
                if (result == null)
                    result = amount;
                else
                    result += amount;
            }

            return result;
        }

        /// <summary>
        /// Each MoneyInfo is converted to domestic Money first, so values are summed as Money
        /// rather than as MoneyInfo.
        /// </summary>
        public static Money? SumToDomestic(this IEnumerable<MoneyInfo> self)
            => self.Select(i => i.ToDomesticMoney()).Sum();

        public static Money SumToDomesticOrCreateDefault(this IEnumerable<MoneyInfo> self, string defaultCurrencyLabel)
        {
            var total = self.SumToDomestic();

            if (total == null)
                return Money.CreateZero(defaultCurrencyLabel);

            return total.Value;
        }

        public static Money? Sum<TSource>(this IEnumerable<TSource> self, Func<TSource, Money?> selector)
            => self.Select(selector).Sum();

        /// <summary>
        /// Nulls are dropped before summing. If every element is null, or the sequence is empty,
        /// the result is null.
        /// </summary>
        public static Money? Sum(this IEnumerable<Money?> self)
            => self.SelectValue().Sum();

        public static Money SumOrCreateDefault(this IEnumerable<Money?> self, string defaultCurrencyLabel)
            => self.SelectValue().SumOrCreateDefault(defaultCurrencyLabel);

        public static MoneyInfo? Sum<TSource>(this IEnumerable<TSource> self, Func<TSource, MoneyInfo?> selector)
            => self.Select(selector).Sum();

        public static MoneyInfo? Sum(this IEnumerable<MoneyInfo?> self)
            => self.SelectValue().Sum();

        public static Money? SumToDomestic(this IEnumerable<MoneyInfo?> self)
            => self.SelectValue().SumToDomestic();

        public static Money SumToDomesticOrCreateDefault(this IEnumerable<MoneyInfo?> self, string defaultCurrencyLabel)
            => self.SelectValue().SumToDomesticOrCreateDefault(defaultCurrencyLabel);

        #endregion

        #region WhereAmountHasValue

        /// <summary>
        /// OfType drops null elements and unwraps the present ones. For example, {5, null, 3}
        /// becomes {5, 3}.
        /// </summary>
        internal static IEnumerable<TSource> SelectValue<TSource>(this IEnumerable<TSource?> self)
            where TSource : struct
            => self.OfType<TSource>();

        #endregion
    }
}
