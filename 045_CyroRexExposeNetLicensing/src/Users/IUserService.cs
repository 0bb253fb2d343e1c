/*
 * Contract for managing users and issuing access tokens. Users are listed, found, created, saved
 * through SaveResult and deleted by id, and GetAccessTokenAsync turns a GetAuthTokenRequest into a
 * token string.
 */
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Expose.Net.Licensing.BllResults;
using CyroRex.Expose.Net.Licensing.ExposeUsers;

namespace CyroRex.Expose.Net.Licensing.Users;

public interface IUserService
{
    /// <summary>
    /// Defaults includeDetails to false, while FindByIdAsync defaults it to true.
    /// </summary>
    Task<IImmutableList<UserDto>> GetAllAsync(bool includeDetails = false, CancellationToken cancellationToken = default);

    Task<UserDto> FindByIdAsync(Guid id, bool includeDetails = true, CancellationToken cancellationToken = default);
    
    Task<UserDto> CreateAsync(CreateUpdateUserDto createUserDto, CancellationToken cancellationToken = default);

    Task<SaveResult<UserDto>> SaveAsync(
        Guid id,
        CreateUpdateUserDto createUpdateUserDto,
        CancellationToken cancellationToken = default);
    
    Task<UserDto> DeleteByIdAsync(Guid id, bool includeDetails = false, CancellationToken cancellationToken = default);
    
    Task<string> GetAccessTokenAsync(GetAuthTokenRequest request, CancellationToken cancellationToken = default);
}
