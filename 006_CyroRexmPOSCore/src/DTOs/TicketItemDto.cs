/*
 * Maps one ticket line between TicketItem and a DTO. ToModel builds the item around its PLU and
 * sets the other values between BeginEdit and EndEdit. Create converts price and quantity always
 * and the PLU only when present.
 */
using CyroRex.Common.Extensions;
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.DTOs
{
    public class TicketItemDto
    {
        public uint? Id { get; set; }

        public TicketItemPluDto Plu { get; set; }

        public string Comment { get; set; }

        public MoneyDto UnitPriceBrutto { get; set; }

        public QuantityDto Quantity { get; set; }

        public decimal DiscountRate { get; set; }

        /// <summary>
        /// A missing price or quantity DTO becomes a default Money or Quantity, so the item always
        /// gets values; a null Plu passes null to the constructor.
        /// </summary>
        public TicketItem ToModel()
        {
            var plu = Plu?.ToModel();
            var unitPriceBrutto = UnitPriceBrutto?.ToMoney() ?? new Money();
            var quantity = Quantity?.ToQuantity() ?? new Quantity();

            // The PLU can only be given through the constructor, while the rest is assigned inside
            // the edit bracket.
            var result = new TicketItem(plu);

            result.BeginEdit();

            result.Id = this.Id;
            result.Comment = this.Comment;
            result.UnitPriceBrutto = unitPriceBrutto;
            result.Quantity = quantity;
            result.DiscountRate = this.DiscountRate;

            result.EndEdit();

            return result;
        }

        /// <summary>
        /// Throws for a null item. UnitPriceBrutto and Quantity are converted without a null check,
        /// and Plu is converted through IfNotNull.
        /// </summary>
        public static TicketItemDto Create(TicketItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            TicketItemPluDto pluInfo = item.Plu.IfNotNull(TicketItemPluDto.Create);
            MoneyDto unitPriceBrutto = MoneyDto.Create(item.UnitPriceBrutto);
            QuantityDto quantity = QuantityDto.Create(item.Quantity);

            return new TicketItemDto()
            {
                Id = item.Id,
                Plu = pluInfo,
                Comment = item.Comment,
                UnitPriceBrutto = unitPriceBrutto,
                Quantity = quantity,
                DiscountRate = item.DiscountRate,
            };
        }
    }
}
