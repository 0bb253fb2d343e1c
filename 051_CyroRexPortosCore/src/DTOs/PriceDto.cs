using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// Serializable price.
    /// </summary>
    public sealed class PriceDto : IDeepCloneable<PriceDto>
    {
        /// <summary>
        /// Gets or sets the price amount.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Gets or sets the currency label.
        /// </summary>
        public string CurrencyLabel { get; set; }


        /// <summary>
        /// Convert the instance into <see cref="Price"/>.
        /// </summary>
        /// <returns>The resulting value instance.</returns>
        public Price ToPrice()
        {
            // A null CurrencyLabel is passed to Price unchanged.
            return new Price(Amount, CurrencyLabel);
        }

        /// <summary>
        /// Create a new <see cref="PriceDto"/> from the price.
        /// </summary>
        /// <param name="price">The price.</param>
        /// <returns>The new serializable instance.</returns>
        public static PriceDto Create(Price price)
        {
            // Price is a value type, so this overload needs no null check.
            return new PriceDto()
            {
                Amount = price.Amount,
                CurrencyLabel = price.CurrencyLabel,
            };
        }

        /// <summary>
        /// The nullable overload lets callers map a missing price to a null DTO instead of
        /// branching themselves.
        /// </summary>
        public static PriceDto Create(Price? price)
        {
            if (price == null) return null;

            return Create(price.Value);
        }


        /// <inheritdoc/>
        public PriceDto DeepClone()
        {
            return new PriceDto()
            {
                Amount = Amount,
                CurrencyLabel = CurrencyLabel,
            };
        }

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
