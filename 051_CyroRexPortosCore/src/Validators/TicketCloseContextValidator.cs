/*
 * Validates the context for closing a ticket through a chain of nested validators. The context
 * checks its fiscal part, which must have a name and passes its ticket on to be checked. The
 * ticket needs a defined form and, for email tickets, a valid recipient address. Each validator
 * exposes a shared Instance, so parent validators reuse one object.
 */
using FluentValidation;
using FluentValidation.Validators;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators;

public sealed class EmailTicketFormOptionsValidator : BaseFluentValidator<EmailTicketFormOptions>
{
    public static readonly EmailTicketFormOptionsValidator Instance = new();

    public EmailTicketFormOptionsValidator()
    {
        RuleFor(m => m.To)
            .NotEmpty()
            .EmailAddress(EmailValidationMode.AspNetCoreCompatible)
            .WithMessage(Resources.ValidationMessages.Email);
    }
}

public sealed class TicketCloseFiscalTicketValidator : BaseFluentValidator<TicketCloseContextFiscalTicket>
{
    public static readonly TicketCloseFiscalTicketValidator Instance = new();

    public TicketCloseFiscalTicketValidator()
    {
        RuleFor(m => m.Form)
            .IsInEnum();

        // The type test guards the cast below. Email tickets whose options are null or of another
        // type skip the address check rather than throwing.
        When(m => m.Form == TicketForm.Email && m.FormOptions is EmailTicketFormOptions, () =>
        {
            RuleFor(m => (EmailTicketFormOptions)m.FormOptions)
                .SetValidator(EmailTicketFormOptionsValidator.Instance);
        });
    }
}

public sealed class TicketCloseFiscalValidator : BaseFluentValidator<TicketCloseContextFiscal>
{
    public static readonly TicketCloseFiscalValidator Instance = new();

    public TicketCloseFiscalValidator()
    {
        RuleFor(m => m.Name)
            .NotEmpty()
            .WithMessage(Resources.ValidationMessages.NotEmpty);

        RuleFor(m => m.Ticket)
            .SetValidator(TicketCloseFiscalTicketValidator.Instance!);
    }
}

public sealed class TicketCloseContextValidator : BaseFluentValidator<TicketCloseContext>
{
    public static readonly TicketCloseContextValidator Instance = new();

    public TicketCloseContextValidator()
    {
        RuleFor(m => m.Fiscal)
            .SetValidator(TicketCloseFiscalValidator.Instance!);
    }
}
