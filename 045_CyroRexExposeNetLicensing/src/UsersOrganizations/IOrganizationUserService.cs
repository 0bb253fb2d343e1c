/*
 * Contract for organization–user links, offering list, find, create and delete but no update
 * method, so a link has no method here to change it in place.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Expose.Net.Licensing.BllResults;

namespace CyroRex.Expose.Net.Licensing.UsersOrganizations;

public interface IOrganizationUserService
{
    Task<IImmutableList<OrganizationUserDto>> GetAllAsync(bool includeDetails = true, CancellationToken cancellationToken = default);
    
    Task<OrganizationUserDto> FindAsync(Guid id, bool includeDetails = true, CancellationToken cancellationToken = default);

    Task<OrganizationUserDto> CreateAsync(CreateOrganizationUserDto createOrganizationUserDto, CancellationToken cancellationToken = default);

    /// <summary>
    /// Defaults includeDetails to false, while GetAllAsync and FindAsync default it to true.
    /// </summary>
    Task<OrganizationUserDto> DeleteAsync(Guid id, bool includeDetails = false, CancellationToken cancellationToken = default);
}
