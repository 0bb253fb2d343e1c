namespace CyroRex.Expose.Net.ProxyUsages;

/// <summary>
/// The user who opened a tunnel.
/// </summary>
public sealed record ProxyTunnelUserDto
{
    public Guid Id { get; init; }

    public string? UserName { get; init; }
}
