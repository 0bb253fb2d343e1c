/*
 * User-side view of a membership: the organization id plus its subdomain links, mirroring
 * OrganizationUserDto from the other direction.
 */
using System;
using System.Collections.Immutable;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.OrganizationUsers
{
    public class UserOrganizationDto : CreationAuditedEntityDto<Guid>
    {
        public Guid OrganizationId { get; init; } = default!;

        public IImmutableList<UserOrganizationSubdomainDto> Subdomains { get; init; } = default!;
    }
}
