/*
 * Audited record that links a user id to an organization, with its subdomain links held as an
 * immutable list.
 */
using System;
using System.Collections.Immutable;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.OrganizationUsers
{
    public class OrganizationUserDto : CreationAuditedEntityDto<Guid>
    {
        public Guid UserId { get; init; } = default!;

        public IImmutableList<OrganizationUserSubdomainDto> Subdomains { get; init; } = default!;
    }
}
