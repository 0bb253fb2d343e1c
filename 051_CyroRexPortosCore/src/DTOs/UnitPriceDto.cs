/*
 * Carries an amount with its currency label and converts to and from UnitPrice, with an overload
 * that maps a missing price to a missing DTO.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class UnitPriceDto : IDeepCloneable<UnitPriceDto>
    {
        public decimal Amount { get; set; }

        public string CurrencyLabel { get; set; }

        public UnitPrice ToUnitPrice() => new(Amount, CurrencyLabel);


        public static UnitPriceDto Create(UnitPrice unitPrice) => new()
        {
            Amount = unitPrice.Amount,
            CurrencyLabel = unitPrice.CurrencyLabel,
        };

        /// <summary>
        /// UnitPrice is a value type here, so this overload takes the nullable form: no value
        /// yields null, otherwise the plain Create runs.
        /// </summary>
        public static UnitPriceDto? Create(UnitPrice? unitPrice)
        {
            if (!unitPrice.HasValue)
            {
                return null;
            }
            return Create(unitPrice.Value);
        }

        public UnitPriceDto DeepClone() => new()
        {
            Amount = Amount,
            CurrencyLabel = CurrencyLabel,
        };

        /// <summary>
        /// The untyped interface member forwards to the typed clone so both return the same copy.
        /// </summary>
        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
