/*
 * Checks the data recorded when a ticket closes. The daily sales report number and the ticket
 * number must be above zero, and the fiscal and device names must not be empty. GarleLia data goes
 * to its own shared validator.
 */
using FluentValidation;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Validators;

public class TicketCloseInfoGarleLiaContextValidator : BaseFluentValidator<TicketCloseInfoGarleLia>
{
    public static readonly TicketCloseInfoGarleLiaContextValidator Instance = new();

    public TicketCloseInfoGarleLiaContextValidator()
    {
        RuleFor(t => t.TicketId)
            .NotEmpty()
            .WithMessage(ValidationMessages.NotEmpty);

        // IsInEnum rejects numeric values cast to the enum type that match no declared member.
        RuleFor(t => t.TicketForm)
            .IsInEnum();
    }
}

public sealed class TicketCloseInfoValidator : BaseFluentValidator<TicketCloseInfo>
{
    public static readonly TicketCloseInfoValidator Instance = new();

    public TicketCloseInfoValidator()
    {
        // Zero fails and 1 is the smallest value that passes. The same bound and message apply to
        // the ticket number below.
        RuleFor(t => t.DailySalesReportNumber)
            .GreaterThan(0U)
            .WithMessage(ValidationMessages.PositiveNonZeroNumber);

        RuleFor(t => t.Number)
            .GreaterThan(0U)
            .WithMessage(ValidationMessages.PositiveNonZeroNumber);

        RuleFor(t => t.FiscalName)
            .NotEmpty()
            .WithMessage(ValidationMessages.NotEmpty);

        RuleFor(t => t.DeviceName)
            .NotEmpty()
            .WithMessage(ValidationMessages.NotEmpty);

        // GarleLia data is optional; when present, it needs a ticket id and a defined ticket form.
        When(t => t.GarleLia != null, () =>
        {
            RuleFor(t => t.GarleLia)
                .SetValidator(TicketCloseInfoGarleLiaContextValidator.Instance);
        });
    }
}
