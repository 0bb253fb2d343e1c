/*
 * Request body for an invoice payment: the invoice number and the amount, which the factory turns
 * into a receipt request to register.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.Shopify {
    public class ShopifyInvoicePaymentCreateContextDto {

        /// <summary>
        /// Reprezentuje číslo faktúry.
        /// </summary>
        public string? InvoiceNumber {
            get; set;
        }

        public decimal Amount {
            get; set;
        }
    }
}
