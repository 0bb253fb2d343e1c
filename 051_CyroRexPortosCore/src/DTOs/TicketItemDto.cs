/*
 * Converts a single ticket line. It carries an optional id, external id, item type, PLU snapshot,
 * comment, unit price, quantity, discount rate, a fiscal ticket reference, a voucher number, a
 * fixed-quantity flag and a course number. ToModel constructs a TicketItem from its PLU and sets
 * everything else inside a BeginEdit/EndEdit pair. Create reads the same fields back, converting
 * nested values through each nested DTO's Create method.
 */
using CyroRex.Common.Extensions;
using CyroRex.Math;
using CyroRex.Portos.Core.DTOs.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.Portos.Core.DTOs
{
    public class TicketItemDto
    {
        public uint? Id { get; set; }

        public string ExternalId { get; set; }


        public TicketItemType Type { get; set; }

        public TicketItemPluDto Plu { get; set; }

        public string Comment { get; set; }

        public UnitPriceDto UnitPrice { get; set; }

        public QuantityDto Quantity { get; set; }



        /// <summary>
        /// This is a plain decimal here; ToModel wraps it in the DiscountRate type.
        /// </summary>
        public decimal DiscountRate { get; set; }


        public string ReferenceFiscalTicketId { get; set; }

        public string VoucherNumber { get; set; }

        public bool? IsQuantityFixed { get; set; }

        public int? CourseNumber { get; set; }




        public TicketItem ToModel()
        {
            // All nested values are converted before the item exists, so a failing conversion
            // throws before any edit begins.
            var discount = new DiscountRate(DiscountRate);
            // Plu is dereferenced without a check, so ToModel needs it, whereas Create accepts a
            // null PLU through IfNotNull.
            var itemPlu = Plu.ToModel();
            UnitPrice unitPrice = UnitPrice.ToUnitPrice();
            Quantity quantity = Quantity.ToQuantity();

            var item = new TicketItem(itemPlu);
            // The assignments below must stay between BeginEdit and EndEdit; if a setter throws,
            // EndEdit is not reached.
            item.BeginEdit();

            item.Id = Id;
            item.ExternalId = ExternalId;
            item.Type = Type;
            item.Comment = Comment;
            item.UnitPrice = unitPrice;
            item.Quantity = quantity;
            item.DiscountRate = discount;
            item.ReferenceFiscalTicketId = ReferenceFiscalTicketId;
            item.VoucherNumber = VoucherNumber;
            // A missing flag means the quantity is not fixed.
            item.IsQuantityFixed = IsQuantityFixed ?? false;
            item.CourseNumber = CourseNumber;

            item.EndEdit();
            return item;
        }

        public static TicketItemDto Create(TicketItem item)
        {
            if (item is null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // TicketItemPluDto.Create throws on null, so IfNotNull is what lets an item without a
            // PLU map to a null Plu.
            TicketItemPluDto pluDto = item.Plu.IfNotNull(TicketItemPluDto.Create);
            UnitPriceDto unitPriceDto = UnitPriceDto.Create(item.UnitPrice);
            QuantityDto quantityDto = QuantityDto.Create(item.Quantity);

            return new TicketItemDto
            {
                Id = item.Id,
                ExternalId = item.ExternalId,

                Type = item.Type,
                Plu = pluDto,

                Comment = item.Comment,
                UnitPrice = unitPriceDto,
                Quantity = quantityDto,

                DiscountRate = item.DiscountRate,

                ReferenceFiscalTicketId = item.ReferenceFiscalTicketId,
                VoucherNumber = item.VoucherNumber,
                IsQuantityFixed = item.IsQuantityFixed,
                CourseNumber = item.CourseNumber
            };
        }
    }
}
