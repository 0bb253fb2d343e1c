/*
 * Read-only contract for organization subdomains: listing them with an
 * OrganizationSubdomainFilterDto, or finding one by id.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Expose.Net.Licensing.Organizations;

namespace CyroRex.Expose.Net.Licensing.OrganizationSubdomains;

public interface IOrganizationSubdomainService
{
    Task<IImmutableList<OrganizationSubdomainDto>> GetAllAsync(
        OrganizationSubdomainFilterDto filterDto,
        CancellationToken cancellationToken = default);

    Task<OrganizationSubdomainDto> FindAsync(Guid id, CancellationToken cancellationToken = default);
}
