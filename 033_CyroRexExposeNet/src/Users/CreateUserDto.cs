using CyroRex.Metadata;
using CyroRex.Settings;

namespace CyroRex.Expose.Net.Users;

/// <summary>
/// Represents a create <see cref="Object" /> dto model for a <see cref="Net.Users.User" />.
/// </summary>
public sealed class CreateUserDto
{
    /// <summary>
    /// <para>
    /// The username of this <see cref="Net.Users.User" />.
    /// </para>
    /// <para>
    /// The value must not be empty.
    /// The length must be less than or equal to <c>48</c> characters (inclusive).
    /// </para>
    /// </summary>
    public string? UserName { get; init; }

    /// <summary>
    /// <para>
    /// The first name of this <see cref="Net.Users.User" />.
    /// </para>
    /// <para>
    /// If a value is specified, it must not be empty.
    /// The length must be less than or equal to <c>32</c> characters (inclusive).
    /// </para>
    /// </summary>
    public string? FirstName { get; init; }

    /// <summary>
    /// <para>
    /// The last name of this <see cref="Net.Users.User" />.
    /// </para>
    /// <para>
    /// If a value is specified, it must not be empty.
    /// The length must be less than or equal to <c>32</c> characters (inclusive).
    /// </para>
    /// </summary>
    public string? LastName { get; init; }

    /// <summary>
    /// <para>
    /// The email of this <see cref="Net.Users.User" />.
    /// </para>
    /// <para>
    /// If a value is specified, it must contain a valid email address, otherwise <see langword="null" /> is expected.
    /// </para>
    /// </summary>
    public string? Email { get; init; }

    /// <summary>
    /// <para>
    /// The optional plain text password of this <see cref="Net.Users.User" />.
    /// </para>
    /// <para>
    /// If a value is specified, it must be at least <c>8</c> characters long (inclusive) while ⩽ <c>1024</c> characters (inclusive)
    /// and satisfy the user password rules.
    /// </para>
    /// </summary>
    public Optional<string?> PlainTextPassword { get; init; }

    /// <summary>
    /// <para>
    /// The optional access key of this <see cref="Net.Users.User" />.
    /// </para>
    /// <para>
    /// If a value is specified, it must satisfy the user access key rules.
    /// The length must be between <c>16</c> and <c>64</c> characters (inclusive).
    /// </para>
    /// </summary>
    public Optional<string?> AccessKey { get; init; }

    /// <summary>
    /// The permission(s) of this <see cref="Net.Users.User" />.
    /// </summary>
    public UserRoles Permissions { get; init; } = default!;

    /// <summary>
    /// The metadata of this <see cref="Net.Users.User" />.
    /// </summary>
    public ReadOnlyMeta Meta { get; init; } = ReadOnlyMeta.Empty;
}
