/*
 * Converts a stock transfer payment between model and transfer shape. It carries the payment type,
 * a foreign-currency amount, an optional paid time, a note, the creation time and the creating
 * user. The nested amount and user pass through ForeignPriceDto and UserInfoDto conversions in
 * both directions.
 */
using CyroRex.Portos.Core.Models;
using System;

namespace CyroRex.Portos.Core.DTOs
{
    public class StockTransferPaymentDto
    {
        public StockTransferPaymentType PaymentType { get; set; }

        public ForeignPriceDto Amount { get; set; }


        /// <summary>
        /// A null value passes through unchanged in both directions.
        /// </summary>
        public DateTime? PaidAt { get; set; }


        public string Note { get; set; }


        public DateTime CreatedAt { get; set; }


        public UserInfoDto CreatedBy { get; set; }



        public StockTransferPayment ToModel()
        {
            // Amount and CreatedBy are dereferenced without null checks, so ToModel needs both to
            // be set.
            var amount = Amount.ToForeignPrice();
            var createdBy = CreatedBy.ToModel();

            return new StockTransferPayment()
            {
                Amount = amount,
                CreatedAt = CreatedAt,
                CreatedBy = createdBy,

                PaidAt = PaidAt,
                PaymentType = PaymentType,
                Note = Note
            };
        }

        public static StockTransferPaymentDto Create(StockTransferPayment payment)
        {
            if (payment is null)
            {
                throw new ArgumentNullException(nameof(payment));
            }

            var amount = ForeignPriceDto.Create(payment.Amount);
            // The creator is converted with Create rather than the CreateOrNull variant that
            // TicketCloseContextDto uses for its optional employee.
            var createdBy = UserInfoDto.Create(payment.CreatedBy);

            return new StockTransferPaymentDto()
            {
                PaymentType = payment.PaymentType,
                Amount = amount,
                PaidAt = payment.PaidAt,
                CreatedAt = payment.CreatedAt,
                CreatedBy = createdBy,
                Note = payment.Note
            };
        }
    }
}
