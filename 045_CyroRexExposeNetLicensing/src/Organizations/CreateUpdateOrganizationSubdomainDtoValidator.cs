/*
 * Checks a subdomain request: the name must be non-empty and match a shared pattern, and any note
 * is capped at 2048 characters.
 */
using FluentValidation;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public class CreateUpdateOrganizationSubdomainDtoValidator : AbstractValidator<CreateUpdateOrganizationSubdomainDto>
{
    public static readonly CreateUpdateOrganizationSubdomainDtoValidator Instance = new();

    public CreateUpdateOrganizationSubdomainDtoValidator()
    {
        RuleFor(m => m.Name)
            .NotEmpty()
            .Matches(Validators.Organization.Subdomain.NameFormat);

        // The dates are compared only when both exist, so an open-ended window passes, and equal
        // dates are allowed.
        RuleFor(m => m.ValidTo)
            .GreaterThanOrEqualTo(m => m.ValidFrom!.Value)
            .When(m => m.ValidFrom.HasValue && m.ValidTo.HasValue);

        RuleFor(m => m.Note).MaximumLength(2048)
            .When(m => m.Note is not null);
    }
}
