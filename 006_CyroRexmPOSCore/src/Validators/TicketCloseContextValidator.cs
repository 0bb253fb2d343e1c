using FluentValidation;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Validators
{
    /// <summary>
    /// Defines a validator capable fo validating <see cref="TicketCloseContext"/> objects.
    /// </summary>
    public sealed class TicketCloseContextValidator : BaseFluentValidator<TicketCloseContext>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TicketCloseContextValidator"/> class.
        /// </summary>
        public TicketCloseContextValidator()
        {
            // Only Fiscal is checked here; everything else on the context passes as it is.
            RuleFor(m => m.Fiscal).SetValidator(new TicketCloseFiscalValidator());
        }
    }
}
