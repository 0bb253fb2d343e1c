/*
 * Declares the asynchronous user management contract: a query that returns a QueryResultDto,
 * lookup by id, create, update and delete by id, each with an optional cancellation token.
 */
using CyroRex.Expose.Net.Querying;

namespace CyroRex.Expose.Net.Users;

public interface IUserService
{
    Task<QueryResultDto<UserDto>> GetAllAsync(UserQueryDto queryDto, CancellationToken cancellationToken = default);
    Task<UserDto> FindByIdAsync(Guid id, CancellationToken cancellationToken = default);

    Task<UserDto> CreateAsync(CreateUserDto createUserDto, CancellationToken cancellationToken = default);

    Task<UserDto> UpdateAsync(Guid id, UpdateUserDto updateUserDto, CancellationToken cancellationToken = default);

    /// <summary>
    /// Like the other methods, delete completes with a UserDto.
    /// </summary>
    Task<UserDto> DeleteByIdAsync(Guid id, CancellationToken cancellationToken = default);
}
