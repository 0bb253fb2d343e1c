/*
 * Validates a whole daily sales report. Nested validators check the currency label, cash transfers
 * and fiscal info. The report's state decides whether fiscal info must be absent or present.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators;

/// <summary>
/// Daily sales report validator.
/// </summary>
public sealed class DailySalesReportValidator : BaseFluentValidator<DailySalesReport>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DailySalesReportValidator"/> class.
    /// </summary>
    public DailySalesReportValidator()
    {
        RuleFor(m => m.FiscalName).NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        // A report numbered 0 fails here.
        RuleFor(m => m.Number).GreaterThan(0U).WithMessage(ValidationMessages.PositiveNonZeroNumber);
        RuleFor(m => m.CurrencyLabel).SetValidator(new CurrencyLabelPropertyValidator<DailySalesReport>())
            .When(m => m.CurrencyLabel != null);

        RuleForEach(m => m.CashTransfers).SetValidator(new CashTransferValidator())
            .When(m => m.CashTransfers != null && m.CashTransfers.Count > 0);

        // When covers both NotNull and the comparison, so neither runs unless IsClosed. A report
        // opened at 08:00 and closed at 07:59 fails.
        RuleFor(m => m.CloseDate).NotNull()
            .GreaterThanOrEqualTo(m => m.OpenDate).When(m => m.IsClosed);

        RuleFor(m => m.FiscalInfo).SetValidator(new DailySalesReportFiscalInfoValidator())
            .When(m => m.FiscalInfo != null);
        // An open report must have no fiscal info, and a closed one must have it.
        RuleFor(m => m.FiscalInfo).Null()
            .When(m => m.State == DailySalesReportStatus.Open);
        RuleFor(m => m.FiscalInfo).NotNull()
            .When(m => m.State == DailySalesReportStatus.Closed);
    }
}
