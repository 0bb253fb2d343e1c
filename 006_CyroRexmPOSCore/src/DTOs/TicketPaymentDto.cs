/*
 * Maps one ticket payment, its payment type and amount, between TicketPayment and a DTO.
 */
using CyroRex.Math;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    public class TicketPaymentDto
    {
        public TicketPaymentTypeInfoDto PaymentType { get; set; }

        public MoneyInfoDto Amount { get; set; }

        /// <summary>
        /// A missing type or amount becomes a default TicketPaymentTypeInfo or MoneyInfo, so the
        /// payment is always built with both parts.
        /// </summary>
        public TicketPayment ToModel()
        {
            var paymentType = PaymentType?.ToModel() ?? new TicketPaymentTypeInfo();
            var amount = Amount?.ToMoneyInfo() ?? new MoneyInfo();

            return new TicketPayment(paymentType, amount);
        }

        public static TicketPaymentDto Create(TicketPayment payment)
        {
            var paymentType = TicketPaymentTypeInfoDto.Create(payment.PaymentType);
            var amount = MoneyInfoDto.Create(payment.Amount);

            return new TicketPaymentDto()
            {
                PaymentType = paymentType,
                Amount = amount,
            };
        }
    }
}
