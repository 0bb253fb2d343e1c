/*
 * Carries a numbering period as an amount of a unit, and converts it to and from the period model.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class StockTransferNumberingIntervalPeriodDto
    {
        public NumberingPeriodUnit Unit { get; set; }

        public uint Amount { get; set; }


        public StockTransferNumberingIntervalPeriod ToModel()
        {
            // The constructor takes the amount first and then the unit, the reverse of the
            // property order above.
            return new StockTransferNumberingIntervalPeriod(Amount, Unit);
        }

        public static StockTransferNumberingIntervalPeriodDto Create(StockTransferNumberingIntervalPeriod period)
        {
            // There is no null check, so the period's Unit and Amount are read directly.
            return new StockTransferNumberingIntervalPeriodDto
            {
                Unit = period.Unit,
                Amount = period.Amount
            };
        }
    }
}
