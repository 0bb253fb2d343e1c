/*
 * A sealed, deep-cloneable carrier for an amount and a currency label that converts to and from
 * the Money value type, with a nullable Create overload for optional amounts.
 */
using CyroRex.Data;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.DTOs
{
    public sealed class MoneyDto : IDeepCloneable<MoneyDto>
    {
        public decimal Amount { get; set; }
        public string CurrencyLabel { get; set; }

        /// <summary>
        /// Both fields hold immutable values, so copying them is a full deep clone.
        /// </summary>
        public MoneyDto DeepClone()
        {
            return new MoneyDto
            {
                Amount = this.Amount,
                CurrencyLabel = this.CurrencyLabel,
            };
        }

        public Money ToMoney()
        {
            return new Money(Amount, CurrencyLabel);
        }

        public static MoneyDto Create(Money money)
        {
            return new MoneyDto
            {
                Amount = money.Amount,
                CurrencyLabel = money.CurrencyLabel,
            };
        }

        /// <summary>
        /// A null Money? yields a null DTO; any other value goes through the non-nullable overload.
        /// </summary>
        public static MoneyDto Create(Money? money)
        {
            if (money == null) return null;

            return Create(money.Value);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
