/*
 * Checks a receipt registration request with FluentValidation rules declared in the constructor.
 * The rules cross-check amounts against items and rounding, issue date against creation date, and
 * paragon fields against the paragon flag. The receipt type decides which of the invoice number,
 * customer, item, VAT and tax-base fields must be present or absent. The general rules run on
 * every validation, while the rules inside the named rule set run only when a caller selects that
 * rule set.
 */
using App.Text;
using FluentValidation;
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Validation;
using WellaLio.Core.Extensions;
using WellaLio.Core.Resources;
using WellaLio;

namespace Adapters
{
    abstract class ReceiptRegistrationRequestValidator : FluentValidator<ReceiptRegistrationRequestReceiptData>
	{
		protected const string RuleSetName = "V2RuleSetName";

		public ReceiptRegistrationRequestValidator()
		{
			// The amount must equal the item total plus rounding: items totalling 10.00 with
			// rounding -0.02 require an Amount of 9.98. A null or empty item list skips this
			// check.
			RuleFor(c => c.Amount)
				.Equal(c => c.Items.GetTotalAmount() + c.RoundingAmount).When(c => c.Items != null && c.Items.Count > 0);

			// Deposit and Withdraw receipts move cash rather than sell goods, so any non-zero
			// rounding fails here.
			RuleFor(c => c.RoundingAmount).Must(c => c.IsZero).When(c => c.ReceiptType == ReceiptType.Deposit || c.ReceiptType == ReceiptType.Withdraw)
				.WithMessage(ValidationMessages.RoundingNotAllowedForCashTransferReceiptTypes);

			RuleFor(c => c.IssueDate).GreaterThanOrEqualTo(Constants.BigBang);
			// A non-paragon receipt must be issued when it is created, while a paragon may carry
			// an earlier issue date but never a later one.
			RuleFor(c => c.IssueDate).Equal(c => c.CreateDate).When(c => c.Paragon == false);

			RuleFor(c => c.IssueDate).LessThanOrEqualTo(c => c.CreateDate).When(c => c.Paragon);
			RuleFor(c => c.CreateDate).GreaterThanOrEqualTo(Constants.BigBang);

			RuleFor(c => c.ReceiptNumber).NotNull();
			// Invoice types need an invoice number, and the types listed below must not have one.
			RuleFor(c => c.InvoiceNumber).NotNull().When(c => c.ReceiptType == ReceiptType.Invoice || c.ReceiptType == ReceiptType.InvoiceParagon);
			RuleFor(c => c.InvoiceNumber).Null().When(c =>
				c.ReceiptType == ReceiptType.Unknown ||
				c.ReceiptType == ReceiptType.Paragon ||
				c.ReceiptType == ReceiptType.Invalid ||
				c.ReceiptType == ReceiptType.Deposit ||
				c.ReceiptType == ReceiptType.Withdraw);

			RuleFor(c => c.ParagonNumber).NotNull().When(c => c.Paragon);
			RuleFor(c => c.ParagonNumber).Null().When(c => c.Paragon == false);

			RuleFor(c => c.DIC).NotNull();
			RuleFor(c => c.Customer).Null().When(c => c.ReceiptType == ReceiptType.Invalid || c.ReceiptType == ReceiptType.Deposit || c.ReceiptType == ReceiptType.Withdraw);

			RuleFor(c => c.CashRegisterCode).NotNull();
			// Only Unknown, Paragon, Invoice and InvoiceParagon receipts may set the paragon flag.
			RuleFor(c => c.Paragon).Must(c => !c).WithMessage(ValidationMessages.ParagonIsNotAllowedForThisType)
				.When(c => c.ReceiptType != ReceiptType.Unknown && c.ReceiptType != ReceiptType.Paragon && c.ReceiptType != ReceiptType.Invoice && c.ReceiptType != ReceiptType.InvoiceParagon);

			// A VAT amount is forbidden without the tax identifier checked by HasIcdph, and for
			// invoice and cash-transfer types. When its tax base is present it is required, and
			// the tax-base rules further down require the reverse.
			RuleFor(c => c.BasicVatAmount).Null().When(c => c.HasIcdph() == false);
			RuleFor(c => c.BasicVatAmount).Null().When(c => c.ReceiptType == ReceiptType.Invoice || c.ReceiptType == ReceiptType.InvoiceParagon || c.ReceiptType == ReceiptType.Deposit || c.ReceiptType == ReceiptType.Withdraw);
			RuleFor(c => c.BasicVatAmount).NotNull().When(c => c.TaxBaseBasic.HasValue);

			RuleFor(c => c.ReducedVatAmount).Null().When(c => c.HasIcdph() == false);
			RuleFor(c => c.ReducedVatAmount).Null().When(c => c.ReceiptType == ReceiptType.Invoice || c.ReceiptType == ReceiptType.InvoiceParagon || c.ReceiptType == ReceiptType.Deposit || c.ReceiptType == ReceiptType.Withdraw);
			RuleFor(c => c.ReducedVatAmount).NotNull().When(c => c.TaxBaseReduced.HasValue);
			// Any item at the Free rate makes the tax-free amount mandatory.
			RuleFor(c => c.TaxFreeAmount).NotNull().When(c => c.Items != null && c.Items.HasAnyVatRate(VatRate.Free));
			RuleFor(c => c.TaxFreeAmount).Null().When(c => c.ReceiptType == ReceiptType.Invoice || c.ReceiptType == ReceiptType.InvoiceParagon || c.ReceiptType == ReceiptType.Deposit || c.ReceiptType == ReceiptType.Withdraw);

			RuleFor(c => c.TaxBaseBasic).NotNull().When(c => c.BasicVatAmount.HasValue);
			RuleFor(c => c.TaxBaseBasic).Null().When(c => c.ReceiptType == ReceiptType.Invoice || c.ReceiptType == ReceiptType.InvoiceParagon || c.ReceiptType == ReceiptType.Deposit || c.ReceiptType == ReceiptType.Withdraw);
			RuleFor(c => c.TaxBaseReduced).NotNull().When(c => c.ReducedVatAmount.HasValue);
			RuleFor(c => c.TaxBaseReduced).Null().When(c => c.ReceiptType == ReceiptType.Invoice || c.ReceiptType == ReceiptType.InvoiceParagon || c.ReceiptType == ReceiptType.Deposit || c.ReceiptType == ReceiptType.Withdraw);

			// Without that tax identifier, every item must be at the Free rate.
			RuleFor(c => c.Items).Must(c => c.AllHaveVatRate(VatRate.Free)).WithMessage(ValidationMessages.OnlyItemsWithZeroVatRateAllowedForNonTaxPayer)
				.When(c => c.Items != null && c.HasIcdph() == false);

			// Sale-like types need at least one item, while invoice and cash-transfer types must
			// send no item list at all.
			RuleFor(c => c.Items).NotEmpty()
				.When(c => c.ReceiptType == ReceiptType.Unknown || c.ReceiptType == ReceiptType.Paragon || c.ReceiptType == ReceiptType.Invalid);
			RuleFor(c => c.Items).Null().When(c => c.ReceiptType == ReceiptType.Invoice || c.ReceiptType == ReceiptType.InvoiceParagon || c.ReceiptType == ReceiptType.Deposit || c.ReceiptType == ReceiptType.Withdraw);

			RuleFor(c => c.Items).Must(c => c.Count <= 500).When(c => c.Items != null)
				.WithMessage(ValidationMessages.MaxItemsCountExceeded);

            // The predicate receives the whole request and the payment list. For an Amount of
            // 9.98, payments of 10.00 pass and payments of 9.50 fail. A null or empty payment list
            // skips the check.
            RuleFor(c => c.Payments).Must((c, e) => e.GetTotalAmount() >= c.Amount).When(c => c.Payments != null && c.Payments.Count > 0)
                .WithMessage(ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount);

            #region V2 validations

            // Rules in this block are left out of default validation and run only when the caller
            // names this rule set.
            RuleSet(StringTable.GetString200(), () =>
			{
				RuleFor(c => c.Items).Must(c => c.AreDiscountsCovered())
					.When(c => c.Items != null)
					.WithMessage(ValidationMessages.DiscountAmountMustNotExceedOtherItemsAmount);

				RuleFor(c => c.Items).Must(c => c.AreVouchersCovered())
					.When(c => c.Items != null)
					.WithMessage(ValidationMessages.VoucherItemsMustBeInSameVatRateAsPositiveItems);
			});

            #endregion
        }
	}
}
