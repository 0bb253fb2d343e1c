namespace CyroRex.Expose.Net.Users;

/// <summary>
/// Represents a hub <see cref="Object" /> access token dto model to be serialized/deserialized from JSON.
/// </summary>
public class HubAccessTokenDto
{
    /// <summary>
    /// The type of the <see cref="HubAccessTokenDto" />.
    /// </summary>
    public string? TokenType { get; set; } = default!;

    /// <summary>
    /// The value of the <see cref="HubAccessTokenDto" />.
    /// </summary>
    public string? Token { get; set; } = default!;
}
