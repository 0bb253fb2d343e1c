/*
 * Contract for listing, finding, creating and deleting organization users. Reads include details
 * by default, while DeleteAsync defaults includeDetails to false, so the returned DTO is lighter
 * unless a caller asks for more.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net.OrganizationUsers
{
    public interface IOrganizationUserService
    {
        Task<IImmutableList<OrganizationUserDto>> GetAllAsync(bool includeDetails = true, CancellationToken cancellationToken = default);

        Task<OrganizationUserDto> FindAsync(Guid id, bool includeDetails = true, CancellationToken cancellationToken = default);

        Task<OrganizationUserDto> CreateAsync(CreateOrganizationUserDto createOrganizationUserDto, CancellationToken cancellationToken = default);

        Task<OrganizationUserDto> DeleteAsync(Guid id, bool includeDetails = false, CancellationToken cancellationToken = default);
    }
}
