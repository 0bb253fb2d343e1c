/*
 * Validates the fiscal totals of a daily sales report. The constructor registers one set of rules
 * per amount, per nested VAT income and per count. FluentValidation runs these rules whenever the
 * validator is invoked, including from DailySalesReportValidator when a report carries fiscal
 * info.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators;

/// <summary>
/// Daily sales report fiscal info validator.
/// </summary>
public sealed class DailySalesReportFiscalInfoValidator : BaseFluentValidator<DailySalesReportFiscalInfo>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DailySalesReportFiscalInfoValidator"/> class.
    /// </summary>
    public DailySalesReportFiscalInfoValidator()
    {
        // Every VAT-inclusive amount goes through the shared PositiveOrZeroPrice rule, so all ten
        // amounts are checked the same way.
        RuleFor(m => m.TicketsAmountIncludingVat).PositiveOrZeroPrice();
        RuleFor(m => m.InvalidTicketsAmountIncludingVat).PositiveOrZeroPrice();
        RuleFor(m => m.InvoiceTicketsAmountIncludingVat).PositiveOrZeroPrice();
        RuleFor(m => m.PositiveTicketItemsAmountIncludingVat).PositiveOrZeroPrice();
        RuleFor(m => m.ReturnedContainerTicketItemsAmountIncludingVat).PositiveOrZeroPrice();
        RuleFor(m => m.ReturnedTicketItemsAmountIncludingVat).PositiveOrZeroPrice();
        RuleFor(m => m.CorrectionTicketItemsAmountIncludingVat).PositiveOrZeroPrice();
        RuleFor(m => m.DiscountTicketItemsAmountIncludingVat).PositiveOrZeroPrice();
        RuleFor(m => m.AdvanceTicketItemsAmountIncludingVat).PositiveOrZeroPrice();
        RuleFor(m => m.VoucherTicketItemsAmountIncludingVat).PositiveOrZeroPrice();
        // The When condition skips the whole rule for a null or empty list. Otherwise each entry
        // gets its own VatIncomeValidator run, so with three incomes a failure in the second is
        // reported under index 1.
        RuleForEach(m => m.VatIncomes).SetValidator(new VatIncomeValidator())
            .When(m => m.VatIncomes != null && m.VatIncomes.Count > 0);

        // Counts are compared against an unsigned zero, and a failure reports the shared
        // PositiveOrZeroNumber message.
        RuleFor(m => m.TicketsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
        RuleFor(m => m.InvalidTicketsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
        RuleFor(m => m.InvoiceTicketsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
        RuleFor(m => m.PositiveTicketItemsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
        RuleFor(m => m.ReturnedContainerTicketItemsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
        RuleFor(m => m.ReturnedTicketItemsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
        RuleFor(m => m.CorrectionTicketItemsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
        RuleFor(m => m.DiscountTicketItemsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
        RuleFor(m => m.AdvanceTicketItemsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
        RuleFor(m => m.VoucherTicketItemsCount).GreaterThanOrEqualTo(0U).WithMessage(Resources.ValidationMessages.PositiveOrZeroNumber);
    }
}
