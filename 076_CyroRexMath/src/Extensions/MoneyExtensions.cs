/*
 * Extends Money and MoneyInfo with currency checks, percentage arithmetic, null-aware addition and
 * subtraction, and summing over sequences. Percentage methods return new Money values that keep
 * the original currency label. The Sum overloads fold items with Money or MoneyInfo addition and
 * return null for an empty sequence; the OrDefault and Domestic variants build on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Math.Extensions
{
    public static class MoneyExtensions
    {
        public static bool IsInCurrency(this Money money, Currency currency)
        {
            return money.CurrencyLabel == currency.ToString();
        }

        public static bool IsInCurrency(this Money money, string currencyLabel)
        {
            return money.CurrencyLabel == currencyLabel;
        }

        internal static bool HasDefaultValue(this Money self)
        {
            return self == default(Money);
        }


        /// <summary>
        /// The rate is a percentage. It is scaled to a fraction rounded to four places, and the
        /// deducted value is rounded to two, both away from zero. Example: 100 at 12.5 gives a
        /// fraction of 0.125, a discount of 12.50 and a net of 87.50.
        /// </summary>
        public static Money ApplyDiscount(this Money self, decimal discountRate)
        {
            var amount = self.Amount;
            var discountRateNorm = (discountRate / 100m).RoundTo(4);
            var discountValue = (amount * discountRateNorm).RoundTo(2);
            var netValue = amount - discountValue;

            return new Money(netValue, self.CurrencyLabel);
        }

        /// <summary>
        /// Negating the rate turns the deduction into an addition: 100 at 10 gives a fraction of
        /// -0.1, a discount of -10 and a net of 110.
        /// </summary>
        public static Money AddPercentage(this Money self, decimal rate)
        {
            return self.ApplyDiscount(rate * -1m);
        }

        /// <summary>
        /// Removes the portion that GetPercentage finds inside the amount, with no rounding, so 110
        /// at 10 becomes 100.
        /// </summary>
        public static Money SubctractPercentage(this Money self, decimal rate)
        {
            if (rate < 0)
                throw new ArgumentOutOfRangeException(nameof(rate), "Positive value expected.");

            var value = self.GetPercentage(rate);
            return self - value;
        }

        public static Money GetPercentage(this Money self, decimal rate)
        {
            if (rate < 0)
                throw new ArgumentOutOfRangeException(nameof(rate), "Positive value expected.");

            // Treats the amount as already including the rate: 110 at rate 10 gives 1100 / 110 =
            // 10. The negative check keeps the divisor at 100 or more.
            var percent = (self.Amount*rate) / (100m + rate);
            return new Money(percent, self.CurrencyLabel);
        }

        /// <summary>
        /// Both null gives null. When one side is null, it is replaced by Money.Create with the
        /// other side's label, and the pair goes to Money's + operator.
        /// </summary>
        public static Money? Add(this Money? self, Money? other)
        {
            if (!self.HasValue && !other.HasValue)
                return null;

            var a = self ?? Money.Create(other.Value.CurrencyLabel);
            var b = other ?? Money.Create(self.Value.CurrencyLabel);

            return a + b;
        }

        /// <summary>
        /// Uses the same null handling as Add, then Money's - operator.
        /// </summary>
        public static Money? Subtract(this Money? self, Money? other)
        {
            if (!self.HasValue && !other.HasValue)
                return null;

            var a = self ?? Money.Create(other.Value.CurrencyLabel);
            var b = other ?? Money.Create(self.Value.CurrencyLabel);

            return a - b;
        }

        public static bool HasZeroAmount(this Money self)
        {
            const decimal zero = 0m;
            return self.Amount == zero;
        }

        public static bool HasZeroAmount(this MoneyInfo self)
        {
            const decimal zero = 0m;
            return self.Amount == zero;
        }

        /// <summary>
        /// Returns null for an empty sequence. Otherwise the first selected item seeds the result
        /// and each later item is added in order. The selector runs lazily inside the loop.
        /// </summary>
        public static Money? Sum<TSource>(this IEnumerable<TSource> self, Func<TSource, Money> selector)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            Money? result = null;

            foreach (var item in self.Select(selector))
            {
                if (result == null)
                {
                    result = item;
                }
                else
                {
                    result = result.Value + item;
                }
            }


            return result;
        }

        /// <summary>
        /// An empty sequence yields a Money built from the default label alone.
        /// </summary>
        public static Money SumOrDefault<TSource>(this IEnumerable<TSource> self, Func<TSource, Money> selector, string defaultCurrencyLabel)
        {
            var result = self.Sum(selector);
            return result ?? new Money(defaultCurrencyLabel);
        }

        /// <summary>
        /// Adds the MoneyInfo values with their + operator, then returns the total's Amount
        /// labelled with its DomesticCurrencyLabel, or null when the sequence is empty.
        /// </summary>
        public static Money? Sum<TSource>(this IEnumerable<TSource> self, Func<TSource, MoneyInfo> selector)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            MoneyInfo? result = null;

            foreach (var item in self.Select(selector))
            {
                if (result == null)
                {
                    result = item;
                }
                else
                {
                    result = result + item;
                }
            }

            if (result != null)
            {
                var value = result.Value.Amount;
                var label = result.Value.DomesticCurrencyLabel;
                return new Money(value, label);
            }

            return null;
        }

        public static Money SumToDomesticOrDefault<TSource>(this IEnumerable<TSource> self, Func<TSource, MoneyInfo> selector, string defaultCurrencyLabel)
        {
            var result = self.Sum(selector);
            return result ?? new Money(defaultCurrencyLabel);
        }

        public static Money? Sum(this IEnumerable<Money> self)
        {
            return self.Sum(i => i);
        }

        public static Money? SumToDomestic(this IEnumerable<MoneyInfo> self)
        {
            return self.Sum(i => i.ToDomesticMoney());
        }

        /// <summary>
        /// Falls back to Money.Create, whereas the selector overloads call the Money constructor.
        /// </summary>
        public static Money SumOrDefault(this IEnumerable<Money> self, string defaultCurrencyLabel)
        {
            var result = self.Sum();
            return result ?? Money.Create(defaultCurrencyLabel);
        }

        public static Money SumToDomesticOrDefault(this IEnumerable<MoneyInfo> self, string defaultCurrencyLabel)
        {
            var result = self.SumToDomestic();
            return result ?? Money.Create(defaultCurrencyLabel);
        }
    }
}
