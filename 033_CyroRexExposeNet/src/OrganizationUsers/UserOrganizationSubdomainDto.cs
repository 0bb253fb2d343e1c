/*
 * Audited link from a user-organization record, referenced by UserOrganizationId, to a single
 * subdomain id.
 */
using System;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.OrganizationUsers
{
    public class UserOrganizationSubdomainDto : CreationAuditedEntityDto<Guid>
    {
        public Guid UserOrganizationId { get; init; } = default!;

        public Guid SubdomainId { get; init; } = default!;
    }
}
