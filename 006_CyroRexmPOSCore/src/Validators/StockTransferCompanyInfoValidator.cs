using FluentValidation;

using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>Stock transfer company information validator.</summary>
    public sealed class StockTransferCompanyInfoValidator : BaseFluentValidator<StockTransferCompanyInfo>
    {
        /// <summary>Initializes a new instance of the <see cref="StockTransferCompanyInfoValidator"/> class.</summary>
        public StockTransferCompanyInfoValidator()
        {
            // Both the registration number and the name reject null, empty and whitespace strings.
            RuleFor(m => m.CRN)
                .NotEmpty().WithMessage(ValidationMessages.NotEmpty);

            RuleFor(m => m.Name)
                .NotEmpty().WithMessage(ValidationMessages.NotEmpty);
        }
    }
}
