/*
 * Converts one numbering interval between model and transfer shape: its active flag, creation
 * time, start time, nested period and current counter. ToModel builds the model through its
 * constructor from CreatedAt, the converted period and CurrentNumber, then sets IsActive. Create
 * reads the start time from the model's Range.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public sealed class StockTransferNumberingIntervalDto
    {
        public bool IsActive { get; set; }
        public DateTime CreatedAt { get; set; }

        public DateTime StartAt { get; set; }

        public StockTransferNumberingIntervalPeriodDto Period { get; set; }

        public uint CurrentNumber { get; set; }


        public StockTransferNumberingInterval ToModel()
        {
            // A missing period falls back to the default value of the period model type.
            var numberingPeriod = Period?.ToModel() ?? default;

            return new StockTransferNumberingInterval(CreatedAt, numberingPeriod, CurrentNumber)
            {
                IsActive = IsActive
            };
        }


        public static StockTransferNumberingIntervalDto Create(StockTransferNumberingInterval intervalNumbering)
        {
            if (intervalNumbering is null)
            {
                throw new ArgumentNullException(nameof(intervalNumbering));
            }

            // The period is converted without a null branch;
            // StockTransferNumberingIntervalPeriodDto.Create reads Unit and Amount from it
            // directly.
            var numberingPeriod = StockTransferNumberingIntervalPeriodDto.Create(intervalNumbering.Period);
            // Both times go through UtcDateTime, so the DTO holds UTC values with the offset
            // dropped. Range.From is read through Value, so an interval whose range has no start
            // throws here.
            return new StockTransferNumberingIntervalDto
            {
                IsActive = intervalNumbering.IsActive,

                CreatedAt = intervalNumbering.CreatedAt.UtcDateTime,
                StartAt = intervalNumbering.Range.From.Value.UtcDateTime,

                Period = numberingPeriod,
                CurrentNumber = intervalNumbering.CurrentNumber
            };
        }
    }
}
