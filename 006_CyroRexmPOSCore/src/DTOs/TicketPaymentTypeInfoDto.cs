/*
 * Describes a payment type by number, description, changeable flag and category, and maps it to
 * and from TicketPaymentTypeInfo.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class TicketPaymentTypeInfoDto
    {
        public byte Number { get; set; }

        public string Description { get; set; }

        public bool IsChangeable { get; set; }

        /// <summary>
        /// Category starts as Other, so a DTO whose Category is never assigned maps to that
        /// category.
        /// </summary>
        public PaymentTypeCategory Category { get; set; } = PaymentTypeCategory.Other;

        public TicketPaymentTypeInfo ToModel()
        {
            // The constructor order is number, changeable flag, description, then category.
            return new TicketPaymentTypeInfo(this.Number, this.IsChangeable, this.Description, this.Category);
        }

        public static TicketPaymentTypeInfoDto Create(TicketPaymentTypeInfo info)
        {
            return new TicketPaymentTypeInfoDto()
            {
                Number = info.Number,
                Description = info.Description,
                IsChangeable = info.IsChangeable,
                Category = info.Category,
            };
        }
    }
}
