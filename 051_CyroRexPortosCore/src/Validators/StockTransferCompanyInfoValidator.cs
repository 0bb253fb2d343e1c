/*
 * Requires a non-empty CRN and Name on the company details of a stock transfer.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators
{
    public sealed class StockTransferCompanyInfoValidator : BaseFluentValidator<StockTransferCompanyInfo>
    {
        /// <summary>
        /// A shared instance whose rules are built once, when the constructor runs.
        /// </summary>
        public static readonly StockTransferCompanyInfoValidator Instance = new StockTransferCompanyInfoValidator();

        public StockTransferCompanyInfoValidator()
        {
            RuleFor(m => m.CRN)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.Name)
                .NotEmpty()
                .WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
