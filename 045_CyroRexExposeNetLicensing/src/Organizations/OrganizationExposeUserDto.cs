/*
 * Describes the user linked to an organization, with optional numeric id, name and token, plus
 * last-modification audit data.
 */
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public class OrganizationExposeUserDto : LastModificationAuditedEntityDto<Guid>
{
    public long? ExposeUserId { get; set; }

    public string? Name { get; set; }
    public string? AuthToken { get; set; }

    public Guid UserId { get; set; }
}
