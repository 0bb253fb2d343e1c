using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Defines a validator capable fo validating <see cref="TicketCloseContextFiscal"/> objects.
    /// </summary>
    public sealed class TicketCloseFiscalValidator : BaseFluentValidator<TicketCloseContextFiscal>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TicketCloseFiscalValidator"/> class.
        /// </summary>
        public TicketCloseFiscalValidator()
        {
            // Name must be non-empty; Ticket below gets no null check here, so a null Ticket adds
            // no error from this validator.
            DefaultValidatorOptions.WithMessage<TicketCloseContextFiscal, string>(
                RuleFor(m => m.Name).NotEmpty(),
                ValidationMessages.NotEmpty
            );
            RuleFor(m => m.Ticket).SetValidator(new TicketCloseFiscalTicketValidator());
        }
    }
}
