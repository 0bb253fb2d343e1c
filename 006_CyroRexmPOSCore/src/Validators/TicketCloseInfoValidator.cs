using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Defines a deribative validator of the <see cref="BaseFluentValidator{T}"/> class that's capable of validating <see cref="TicketCloseInfo"/> type entities.
    /// </summary>
    public sealed class TicketCloseInfoValidator : BaseFluentValidator<TicketCloseInfo>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TicketCloseInfoValidator"/> class.
        /// </summary>
        public TicketCloseInfoValidator()
        {
            // Both counters are unsigned, so GreaterThan(0u) only rejects zero; every other value
            // passes.
            DefaultValidatorOptions.WithMessage<TicketCloseInfo, uint>(
                RuleFor(t => t.DailySalesReportNumber).GreaterThan(0u),
                ValidationMessages.PositiveNonZeroNumber
            );
            DefaultValidatorOptions.WithMessage<TicketCloseInfo, uint>(
                RuleFor(t => t.Number).GreaterThan(0u),
                ValidationMessages.PositiveNonZeroNumber
            );
            // Fiscal and device names must be non-empty, which rejects null as well as an empty
            // string.
            DefaultValidatorOptions.WithMessage<TicketCloseInfo, string>(
                RuleFor(t => t.FiscalName).NotEmpty(),
                ValidationMessages.NotEmpty
            );
            DefaultValidatorOptions.WithMessage<TicketCloseInfo, string>(
                RuleFor(t => t.DeviceName).NotEmpty(),
                ValidationMessages.NotEmpty
            );
        }
    }
}
