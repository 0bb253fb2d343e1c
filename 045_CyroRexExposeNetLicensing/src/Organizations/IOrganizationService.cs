/*
 * Contract for organization create, read, update and delete, plus subdomain lookups tied to an
 * organization. CreateAsync returns the DTO, SaveAsync takes the id apart from the input and wraps
 * the outcome in SaveResult, and DeleteAsync returns an OrganizationDto.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Expose.Net.Licensing.BllResults;

namespace CyroRex.Expose.Net.Licensing.Organizations;

public interface IOrganizationService
{
    Task<IImmutableList<OrganizationDto>> GetAllAsync(CancellationToken cancellationToken = default);
    
    Task<OrganizationDto> FindAsync(Guid id, bool includeDetails = true, CancellationToken cancellationToken = default);
    
    Task<OrganizationDto> CreateAsync(CreateUpdateOrganizationDto createOrganizationDto, CancellationToken cancellationToken = default);

    Task<SaveResult<OrganizationDto>> SaveAsync(Guid id, CreateUpdateOrganizationDto organizationDto, CancellationToken cancellationToken = default);

    Task<OrganizationDto> DeleteAsync(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes both the organization id and the subdomain id, unlike
    /// IOrganizationSubdomainService.FindAsync, which takes only the subdomain id.
    /// </summary>
    Task<OrganizationSubdomainDto> FindSubdomainAsync(
        Guid organizationId,
        Guid subdomainId,
        bool includeDetails = true,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Combines an organization id with the same filter type used by
    /// IOrganizationSubdomainService.GetAllAsync.
    /// </summary>
    Task<IImmutableList<OrganizationSubdomainDto>> FindSubdomainsAsync(
        Guid organizationId,
        OrganizationSubdomainFilterDto filterDto,
        bool includeDetails = true,
        CancellationToken cancellationToken = default);
}
