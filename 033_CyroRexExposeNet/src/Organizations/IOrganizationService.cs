/*
 * Declares the asynchronous contract for organizations: filtered querying, lookup, create, update
 * and delete, plus managing member users and the subdomains of an organization. Every method takes
 * an optional cancellation token. The user operations return an OrganizationDto. The subdomain
 * operations return one or more SubdomainDto values. ValidateSubdomainsAsync checks a set of
 * subdomain names against sets of allowed organization and subdomain ids.
 */
using System.Collections.Immutable;
using CyroRex.Expose.Net.Querying;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Organizations;

public interface IOrganizationService
{
    Task<QueryResultDto<OrganizationDto>> GetAllAsync(OrganizationQueryDto queryDto, CancellationToken cancellationToken = default);
    
    Task<OrganizationDto> FindAsync(Guid id, CancellationToken cancellationToken = default);
    
    Task<OrganizationDto> CreateAsync(CreateOrganizationDto createOrganizationDto, CancellationToken cancellationToken = default);
    
    Task<OrganizationDto> UpdateAsync(Guid id, UpdateOrganizationDto organizationDto, CancellationToken cancellationToken = default);

    Task<OrganizationDto> DeleteAsync(Guid id, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes a list of entries, so several users can be added or updated in one call.
    /// </summary>
    Task<OrganizationDto> UpsertUserAsync(Guid organizationId, IImmutableList<UpsertOrganizationUserDto> createUserDtoList,
        CancellationToken cancellationToken = default);

    Task<OrganizationDto> RemoveUserAsync(Guid organizationId, Guid userId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike the other subdomain methods, this takes no organization id, so only the filter
    /// selects the subdomain.
    /// </summary>
    Task<SubdomainDto> FindSubdomainAsync(SingleSubdomainFilter filterDto, CancellationToken cancellationToken = default);

    Task<IImmutableList<SubdomainDto>> GetSubdomainsAsync(Guid organizationId, SingleSubdomainFilter filterDto, CancellationToken cancellationToken = default);
    
    Task<IImmutableList<SubdomainDto>> AddSubdomainsAsync(Guid organizationId, IImmutableList<CreateOrganizationSubdomainDto> createSubdomainDtoList, CancellationToken cancellationToken = default);
    Task<SubdomainDto> UpdateSubdomainAsync(Guid organizationId, Guid subdomainId, UpdateOrganizationSubdomainDto updateSubdomainDto, CancellationToken cancellationToken = default);

    Task<SubdomainDto> DeleteSubdomainAsync(Guid organizationId, Guid subdomainId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Each input is a set, so it cannot hold duplicate ids or names.
    /// </summary>
    Task<OrganizationSubdomainsValidationResult> ValidateSubdomainsAsync(IImmutableSet<Guid> allowedOrganizationIds,
        IImmutableSet<Guid> allowedSubdomainIds, IImmutableSet<SubdomainName> subdomainNames, CancellationToken cancellationToken = default);
}
