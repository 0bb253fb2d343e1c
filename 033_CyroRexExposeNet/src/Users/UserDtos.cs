using CyroRex.Expose.Net.Querying;
using CyroRex.Metadata;
using CyroRex.Settings;
using CyroRex.Solari.Application.Dtos;

namespace CyroRex.Expose.Net.Users;

/// <summary>
/// A user of the Expose server.
/// </summary>
public sealed class UserDto : FullAuditedAggregateRootDto<Guid>
{
    public string? UserName { get; init; }

    public string? FirstName { get; init; }

    public string? LastName { get; init; }

    public string? Email { get; init; }

    public UserRoles Permissions { get; init; } = default!;

    public ReadOnlyMeta Meta { get; init; } = ReadOnlyMeta.Empty;
}

/// <summary>
/// Changes to a user; values not given stay as they are.
/// </summary>
public sealed class UpdateUserDto
{
    public string? ConcurrencyStamp { get; init; }

    public Optional<string?> FirstName { get; init; }

    public Optional<string?> LastName { get; init; }

    public Optional<string?> Email { get; init; }

    public Optional<string?> PlainTextPassword { get; init; }

    public Optional<UserRoles> Permissions { get; init; }
}

/// <summary>
/// What users can be sorted by.
/// </summary>
public enum UserSortingProperty
{
    CreationTime,
    UserName,
}

public sealed record UserQueryDto : QueryWithFilterAndSortAndPaginationDto<SingleUserFilterDto, UserSortingProperty>;
