/*
 * Checks a receipt registration request against FluentValidation rules before it is accepted. All
 * rules are declared in the constructor. Most rules are switched on by the receipt type, the
 * Paragon flag or HasIcdph. They tie together the amount, the VAT amounts and tax bases, the items
 * and the payments. The rules outside the "createbatch" rule set form the default set. The
 * item-consistency and invoice-number checks inside that set run only when a caller asks for
 * "createbatch".
 */
using FluentValidation;
using System.Linq;
using WellaLio;

namespace Utilities
{
    /// <summary>
    /// The class is abstract, so a derived validator must be built to use these rules.
    /// </summary>
    abstract class ReceiptRegistrationRequestValidator : WellaLio.Validation.FluentValidator<WellaLio.ReceiptRegistrationRequestReceiptData>
    {
        protected const string RuleSetName = "V2RuleSetName";

        public ReceiptRegistrationRequestValidator()
        {
            // The amount must equal the items' total plus the rounding, exactly, with no
            // tolerance. For example, items totalling 10.03 with rounding -0.03 require an Amount
            // of 10.00. The rule is skipped when Items is null or empty, so those receipts carry
            // an unchecked amount.
            RuleFor(a => a.Amount)
                .Equal(x => (decimal)x.Items.GetTotalAmount() + (decimal)x.RoundingAmount)
                    .When(x => x.Items != null && x.Items.Count > 0);

            // Deposit and Withdraw move cash rather than sell goods, so any non-zero rounding on
            // them fails.
            RuleFor(a => a.RoundingAmount)
                .Must(x => x.IsZero)
                    .When(x => x.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw)
                        .WithMessage(WellaLio.Resources.ValidationMessages.RoundingNotAllowedForCashTransferReceiptTypes);

            RuleFor(a => a.IssueDate)
                .GreaterThanOrEqualTo(WellaLio.Constants.BigBang);

            // A receipt that is not a paragon must be issued at the exact moment it is created. A
            // paragon, checked next, may carry an earlier issue date than its creation date, but
            // never a later one.
            RuleFor(a => a.IssueDate)
                .Equal(a => a.CreateDate)
                    .When(a => !a.Paragon);

            RuleFor(a => a.IssueDate)
                .LessThanOrEqualTo(a => a.CreateDate)
                    .When(a => a.Paragon);

            RuleFor(a => a.CreateDate)
                .GreaterThanOrEqualTo(WellaLio.Constants.BigBang);

            RuleFor(a => a.ReceiptNumber).NotNull();
            // The invoice number is required for the two invoice types and must be absent for the
            // five types listed below. Together with the createbatch rule, this makes the invoice
            // number either null or non-blank text.
            RuleFor(a => a.InvoiceNumber).NotNull().When(a => a.ReceiptType == WellaLio.Core.Data.ReceiptType.Invoice || a.ReceiptType == WellaLio.Core.Data.ReceiptType.InvoiceParagon);
            RuleFor(a => a.InvoiceNumber).Null().When(a => a.ReceiptType == WellaLio.Core.Data.ReceiptType.CashRegister || a.ReceiptType == WellaLio.Core.Data.ReceiptType.Paragon || a.ReceiptType == WellaLio.Core.Data.ReceiptType.Invalid || a.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit || a.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw);
            RuleFor(a => a.ParagonNumber).NotNull().When(a => a.Paragon);
            RuleFor(a => a.ParagonNumber).Null().When(a => !a.Paragon);

            RuleFor(a => a.DIC).NotNull();
            RuleFor(a => a.CashRegisterCode).NotNull();

            // The Paragon flag may be true only for CashRegister, Paragon, Invoice and
            // InvoiceParagon.
            RuleFor(a => a.Paragon)
                .Must(x => x == false)
                    .When(a => a.ReceiptType != WellaLio.Core.Data.ReceiptType.CashRegister && a.ReceiptType != WellaLio.Core.Data.ReceiptType.Paragon && a.ReceiptType != WellaLio.Core.Data.ReceiptType.Invoice && a.ReceiptType != WellaLio.Core.Data.ReceiptType.InvoiceParagon)
                        .WithMessage(WellaLio.Resources.ValidationMessages.ParagonIsNotAllowedForThisType);

            // Each VAT amount follows the same three rules. It must be absent when HasIcdph is
            // false. It must be absent for the invoice and cash-transfer types. It must be present
            // whenever its tax base is. So when HasIcdph is false, a tax base cannot be given at
            // all, because its VAT amount would have to be both present and absent.
            RuleFor(r => r.BasicVatAmount).Null().When(x => !x.HasIcdph());
            RuleFor(r => r.BasicVatAmount).Null().When(x => x.ReceiptType == WellaLio.Core.Data.ReceiptType.Invoice
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.InvoiceParagon
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw);
            RuleFor(r => r.BasicVatAmount).NotNull().When(x => x.TaxBaseBasic.HasValue);

            RuleFor(r => r.ReducedVatAmount).Null().When(x => !x.HasIcdph());
            RuleFor(r => r.ReducedVatAmount).Null().When(x => x.ReceiptType == WellaLio.Core.Data.ReceiptType.Invoice
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.InvoiceParagon
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw);
            RuleFor(r => r.ReducedVatAmount).NotNull().When(x => x.TaxBaseReduced.HasValue);

            RuleFor(r => r.SecondReducedVatAmount).Null().When(x => !x.HasIcdph());
            RuleFor(r => r.SecondReducedVatAmount).Null().When(x => x.ReceiptType == WellaLio.Core.Data.ReceiptType.Invoice
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.InvoiceParagon
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw);
            RuleFor(r => r.SecondReducedVatAmount).NotNull().When(x => x.TaxBaseSecondReduced.HasValue);

            // A tax-free amount is required as soon as any item uses the zero VAT rate. Items must
            // be null for the invoice and cash-transfer types, so this rule cannot clash with the
            // next one.
            RuleFor(r => r.TaxFreeAmount).NotNull().When(x => x.Items != null
                && x.Items.HasItemWithVatRate(WellaLio.Core.Data.VatRate.Zero));

            RuleFor(r => r.TaxFreeAmount).Null().When(x => (x.ReceiptType == WellaLio.Core.Data.ReceiptType.Invoice)
                || (x.ReceiptType == WellaLio.Core.Data.ReceiptType.InvoiceParagon)
                || (x.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit)
                || (x.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw));

            // Rejects numeric casts that fall outside the declared ReceiptType values.
            RuleFor(f => f.ReceiptType).IsInEnum();

            // TaxBaseBasic
            RuleFor(r => r.TaxBaseBasic).NotNull().When(x => x.BasicVatAmount.HasValue);

            RuleFor(r => r.TaxBaseBasic).Null().When(x => x.ReceiptType == WellaLio.Core.Data.ReceiptType.Invoice
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.InvoiceParagon
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw);

            // TaxBaseReduced
            RuleFor(r => r.TaxBaseReduced).NotNull().When(x => x.ReducedVatAmount.HasValue);

            RuleFor(r => r.TaxBaseReduced).Null().When(x => x.ReceiptType == WellaLio.Core.Data.ReceiptType.Invoice
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.InvoiceParagon
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw);

            // TaxBaseSecondReduced
            RuleFor(r => r.TaxBaseSecondReduced).NotNull().When(x => x.SecondReducedVatAmount.HasValue);

            RuleFor(r => r.TaxBaseSecondReduced).Null().When(x => x.ReceiptType == WellaLio.Core.Data.ReceiptType.Invoice
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.InvoiceParagon
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit
                || x.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw);


            // Here the lambda parameter is the items list itself. When HasIcdph is false, every
            // item must have a zero VAT rate or no rate.
            RuleFor(a => a.Items)
                .Must(a => a.AllVatRateZeroOrNone())
                    .When(a => a.Items != null && !a.HasIcdph())
                .WithMessage(WellaLio.Resources.ValidationMessages.OnlyItemsWithZeroVatRateAllowedForNonTaxPayer);

            // NotEmpty fails on both a null list and an empty list for these three types.
            RuleFor(a => a.Items)
                .NotEmpty()
                    .When(a => a.ReceiptType == WellaLio.Core.Data.ReceiptType.CashRegister
                        || a.ReceiptType == WellaLio.Core.Data.ReceiptType.Paragon
                        || a.ReceiptType == WellaLio.Core.Data.ReceiptType.Invalid);

            RuleFor(a => a.Items)
                .Null()
                    .When(a => a.ReceiptType == WellaLio.Core.Data.ReceiptType.Invoice
                        || a.ReceiptType == WellaLio.Core.Data.ReceiptType.InvoiceParagon
                        || a.ReceiptType == WellaLio.Core.Data.ReceiptType.Deposit
                        || a.ReceiptType == WellaLio.Core.Data.ReceiptType.Withdraw);

            // The list may hold up to 500 items; 501 fails.
            RuleFor(a => a.Items)
                .Must(a => a.Count <= 500)
                    .When(a => a.Items != null)
                .WithMessage(WellaLio.Resources.ValidationMessages.MaxItemsCountExceeded);

            // Payments may exceed the receipt amount but not fall short of it. For an Amount of
            // 10.00, payments of 20.00 pass and payments of 9.99 fail. The rule is skipped when
            // there are no payments.
            RuleFor(a => a.Payments)
                .Must((a, ab) => ab.GetTotalAmount() >= a.Amount)
                    .When(a => a.Payments != null && a.Payments.Count > 0)
                .WithMessage(WellaLio.Resources.ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount);

            // These rules are left out of default validation and run only when the "createbatch"
            // rule set is requested.
            RuleSet("createbatch", () =>
            {
                // Each createbatch items rule hands its check to an extension method on the items
                // list and reports its own message when that method returns false.
                RuleFor(a => a.Items)
                    .Must(a => a.VatRateTotalsConsistent())
                        .When(a => a.Items != null)
                    .WithMessage(WellaLio.Resources.ValidationMessages.DiscountAmountMustNotExceedOtherItemsAmount);

                RuleFor(a => a.Items)
                    .Must(a => a.AdvanceRequiresPositive())
                        .When(a => a.Items != null)
                    .WithMessage(WellaLio.Resources.ValidationMessages.AdvanceItemsMustBeAssociatedWithPositiveItem);

                RuleFor(a => a.Items)
                    .Must(a => a.IsVoucherCombinationValid())
                        .When(a => a.Items != null)
                    .WithMessage(WellaLio.Resources.ValidationMessages.VoucherItemMustBeAssociatedWithPositiveItem);

                // A null invoice number is left to the type-based rules above. Here only a value
                // made up of whitespace fails.
                RuleFor(a => a.InvoiceNumber)
                    .Must(x => !string.IsNullOrWhiteSpace((string)x))
                        .When(x => x.InvoiceNumber != null)
                    .WithMessage(WellaLio.Resources.ValidationMessages.InvoiceNumberMustNotBeWhiteSpace);
            });
        }
    }
}
