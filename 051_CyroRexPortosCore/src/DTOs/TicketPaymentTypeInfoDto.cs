/*
 * Mirrors a payment type's number, description, changeability and category between DTO and model
 * field by field.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class TicketPaymentTypeInfoDto
    {
        public byte Number { get; set; }

        public string Description { get; set; }

        public bool IsChangeable { get; set; }

        public PaymentTypeCategory Category { get; set; }

        /// <summary>
        /// The model constructor takes IsChangeable before Description, unlike the property order
        /// here, so keep the argument order when editing.
        /// </summary>
        public TicketPaymentTypeInfo ToModel() => new(Number, IsChangeable, Description, Category);

        public static TicketPaymentTypeInfoDto Create(TicketPaymentTypeInfo info) => new()
        {
            Number = info.Number,
            Description = info.Description,
            IsChangeable = info.IsChangeable,
            Category = info.Category
        };
    }
}
