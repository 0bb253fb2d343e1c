/*
 * Converts a ticket payment between its transfer shape and the model, delegating the payment type
 * and amount to their own DTO converters; ToModel turns either missing part into that type's
 * default value instead of failing.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class TicketPaymentDto
    {
        public TicketPaymentTypeInfoDto PaymentType { get; set; }

        public ForeignPriceDto Amount { get; set; }

        public TicketPayment ToModel()
        {
            var paymentType = PaymentType?.ToModel() ?? default;
            var amount = Amount?.ToForeignPrice() ?? default;

            return new TicketPayment(paymentType, amount);
        }

        public static TicketPaymentDto Create(TicketPayment payment)
        {
            var paymentType = TicketPaymentTypeInfoDto.Create(payment.PaymentType);
            var amount = ForeignPriceDto.Create(payment.Amount);

            return new TicketPaymentDto
            {
                PaymentType = paymentType,
                Amount = amount,
            };
        }
    }
}
