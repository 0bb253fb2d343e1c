/*
 * Concrete create request and validator; both bring no members or rules of their own beyond the
 * shared create/update bases.
 */
namespace CyroRex.Expose.Net.Organizations
{
    public sealed record CreateOrganizationDto : CreateUpdateOrganizationDto
    {
    }

    public sealed class CreateOrganizationDtoValidator : CreateUpdateOrganizationDtoValidator<CreateOrganizationDto>
    {
    }
}
