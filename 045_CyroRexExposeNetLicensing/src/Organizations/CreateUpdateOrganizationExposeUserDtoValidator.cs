/*
 * Validates a request that links a user Guid to an optional numeric identifier, with all rules
 * registered once in the constructor, which can take options.
 */
using FluentValidation;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public class CreateUpdateOrganizationExposeUserDtoValidator : AbstractValidator<CreateUpdateOrganizationExposeUserDto>
{
    public static readonly CreateUpdateOrganizationExposeUserDtoValidator Instance = new();

    public CreateUpdateOrganizationExposeUserDtoValidator(CreateUpdateOrganizationExposeUserDtoValidatorOptions? options = null)
    {
        RuleFor(m => m.ExposeUserId).GreaterThan(0)
            .When(m => m.ExposeUserId.HasValue);

        // ExposeUserId is required whenever the options give no ExistingExposeUserId, and that
        // always holds for the shared Instance, which is built without options.
        RuleFor(m => m.ExposeUserId).NotNull()
            .When(m => options?.ExistingExposeUserId == null);

        RuleFor(m => m.UserId).NotEqual(Guid.Empty);
    }
}
