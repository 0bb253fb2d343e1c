/*
 * Holds a tax base, a tax amount and a total as Price values, checked once in the constructor.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Represents tax summary. TaxSummary is immutable type.
    /// </summary>
    public struct TaxSummary
    {
        public TaxSummary(Price vatBaseAmount, Price vatAmount, Price totalAmount)
        {
            // The total must equal base plus tax exactly under Price's operators. For example, 10
            // + 2 with a total of 12 passes, but a total of 12.01 throws. default(TaxSummary)
            // skips this check.
            if (vatBaseAmount + vatAmount != totalAmount)
                throw new ArgumentException("Celková hodnota musí byť rovná súčtu základu dane a výšky dane.", nameof(totalAmount));

            VatBaseAmount = vatBaseAmount;
            VatAmount = vatAmount;
            TotalAmount = totalAmount;
        }

        public Price TotalAmount { get; }
        public Price VatAmount { get; }
        public Price VatBaseAmount { get; }
    }
}
