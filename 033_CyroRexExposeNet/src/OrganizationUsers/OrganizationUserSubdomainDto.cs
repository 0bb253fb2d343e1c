/*
 * Audited link from an organization-user record, referenced by OrganizationUserId, to a single
 * subdomain id.
 */
using System;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.OrganizationUsers
{
    public class OrganizationUserSubdomainDto : CreationAuditedEntityDto<Guid>
    {
        public Guid OrganizationUserId { get; init; } = default!;

        public Guid SubdomainId { get; init; } = default!;
    }
}
