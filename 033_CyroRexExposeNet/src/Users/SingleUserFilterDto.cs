using CyroRex.Settings;

namespace CyroRex.Expose.Net.Users;

/// <summary>
/// Represents a filter <see cref="Object" /> dto model to query a single <see cref="Net.Users.User" />.
/// </summary>
public sealed class SingleUserFilterDto
{
    /// <summary>
    /// The id associated with the <see cref="SingleUserFilterDto" />.
    /// </summary>
    public Optional<Guid> Id { get; init; }

    /// <summary>
    /// The username associated with the <see cref="SingleUserFilterDto" />.
    /// </summary>
    public Optional<string?> UserName { get; init; }

    /// <summary>
    /// The email associated with the <see cref="SingleUserFilterDto" />.
    /// </summary>
    public Optional<string?> Email { get; init; }
}
