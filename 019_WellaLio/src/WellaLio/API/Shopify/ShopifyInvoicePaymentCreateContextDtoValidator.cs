/*
 * Validates invoice payment requests with FluentValidation. The invoice number must be present and
 * pass InvoiceNumber.IsValid, and the amount must pass Amount.IsValid; each rule fails with a
 * Slovak message. Because the cascade stops, IsValid never receives a null number. A static
 * Instance holds one shared validator.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.Shopify {
    public sealed class ShopifyInvoicePaymentCreateContextDtoValidator : FluentValidator<ShopifyInvoicePaymentCreateContextDto> {

        public ShopifyInvoicePaymentCreateContextDtoValidator() {
            RuleFor(m => m.InvoiceNumber).Cascade(CascadeMode.Stop)
                .NotNull()
                .Must(InvoiceNumber.IsValid)
                .WithMessage($"Číslo faktúry má nesprávny formát.");

            RuleFor(m => m.Amount)
                .Must(Amount.IsValid)
                .WithMessage($"Výška platby je mimo povoleného rozsahu.");
        }

        public static ShopifyInvoicePaymentCreateContextDtoValidator Instance { get; } = new ShopifyInvoicePaymentCreateContextDtoValidator();

    }
}
