using CyroRex.Data;
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// Represents an item of the <see cref="Plu"/> receipt.
    /// </summary>
    public class PluReceiptItemDto : IDeepCloneable<PluReceiptItemDto>
    {
        /// <summary>
        /// Gets or sets the plu's id.
        /// </summary>
        public PluIdDto PluId { get; set; }

        /// <summary>
        /// Gets or sets the plu's quantity.
        /// </summary>
        public QuantityDto Quantity { get; set; }


        /// <inheritdoc/>
        public PluReceiptItemDto DeepClone()
        {
            // Both members are cloned without null checks, so an item with no PluId or Quantity
            // throws here.
            return new PluReceiptItemDto()
            {
                PluId = PluId.DeepClone(),
                Quantity = Quantity.DeepClone(),
            };
        }


        /// <summary>
        /// Convert data into <see cref="PluReceiptItem"/> object.
        /// </summary>
        /// <returns>The object.</returns>
        public PluReceiptItem ToModel()
        {
            // Both members are dereferenced directly; a receipt item must carry a PluId and a
            // Quantity.
            var pluId = PluId.ToModel();
            var quantity = Quantity.ToQuantity();
            return new PluReceiptItem(pluId, quantity);
        }

        public static PluReceiptItemDto Create(PluReceiptItem item)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));

            var pluId = PluIdDto.Create(item.PluId);
            var quantity = QuantityDto.Create(item.Quantity);

            return new PluReceiptItemDto()
            {
                PluId = pluId,
                Quantity = quantity
            };
        }

        object IDeepCloneable.DeepClone() => DeepClone();
    }
}
