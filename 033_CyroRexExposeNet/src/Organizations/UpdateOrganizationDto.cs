/*
 * Update payload for an organization that adds a concurrency stamp. Its validator reuses the
 * shared organization rules and requires the stamp to equal the one passed to its constructor.
 */
using FluentValidation;
using CyroRex.Solari.DependencyInjection;
using CyroRex.Solari.Domain.Entities;

namespace CyroRex.Expose.Net.Organizations;

public sealed record UpdateOrganizationDto : CreateUpdateOrganizationDto, IHasConcurrencyStamp
{
    public string? ConcurrencyStamp { get; init; }
}

[DisableConventionalRegistration]
public sealed class UpdateOrganizationDtoValidator : CreateUpdateOrganizationDtoValidator<UpdateOrganizationDto>
{
    public UpdateOrganizationDtoValidator(string? concurrencyStamp)
    {
        RuleFor(m => m.ConcurrencyStamp)
            .Equal(concurrencyStamp);
    }
}
