/*
 * Serializable form of one dated retail price in a plu's price history. ToModel and Create convert
 * it to and from PluPriceHistoryItem, and DeepClone copies the date and clones the price.
 */
using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// Represents an item of the <see cref="Plu"/> price history.
    /// </summary>
    public sealed class PluPriceHistoryItemDto : IDeepCloneable<PluPriceHistoryItemDto>
    {
        /// <summary>
        /// Copied unchanged by every method here, with no time zone conversion.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Retail price.
        /// </summary>
        public UnitPriceDto RetailPrice { get; set; }


        /// <inheritdoc/>
        public PluPriceHistoryItemDto DeepClone()
        {
            return new PluPriceHistoryItemDto()
            {
                Date = Date,
                RetailPrice = RetailPrice?.DeepClone(),
            };
        }


        /// <summary>
        /// Convert data into <see cref="PluPriceHistoryItem"/> object.
        /// </summary>
        /// <returns>The object.</returns>
        public PluPriceHistoryItem ToModel()
        {
            // A missing RetailPrice falls back to the default of the converted type instead of
            // failing, so a history entry without a price still converts.
            return new PluPriceHistoryItem(RetailPrice?.ToUnitPrice() ?? default, Date);
        }

        public static PluPriceHistoryItemDto Create(PluPriceHistoryItem item)
        {
            // Create rejects a null item, unlike ToModel, which tolerates a missing price.
            if (item == null) throw new ArgumentNullException(nameof(item));

            var retailPrice = UnitPriceDto.Create(item.RetailPrice);

            return new PluPriceHistoryItemDto()
            {
                Date = item.Date,
                RetailPrice = retailPrice
            };
        }

        /// <summary>
        /// Forwards the non-generic interface call to the typed clone.
        /// </summary>
        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
