using FluentValidation;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Defines a validator capable fo validating <see cref="TicketCloseContextFiscalTicket"/> objects.
    /// </summary>
    public sealed class TicketCloseFiscalTicketValidator : BaseFluentValidator<TicketCloseContextFiscalTicket>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TicketCloseFiscalTicketValidator"/> class.
        /// </summary>
        public TicketCloseFiscalTicketValidator()
        {
            // Rejects Form values cast from integers that are not defined members of the enum.
            RuleFor(m => m.Form).IsInEnum();
            // The cast is reached only when Form is Email and FormOptions really is the e-mail
            // type, so other forms never have their options checked and the cast cannot throw.
            DefaultValidatorOptions
                .When<TicketCloseContextFiscalTicket, EmailTicketFormOptions>(
                    RuleFor(m => ((EmailTicketFormOptions)m.FormOptions)).SetValidator(new EmailTicketFormOptionsValidator()),
                    m => m.Form == TicketForm.Email && m.FormOptions is EmailTicketFormOptions
                );
        }
    }
}
