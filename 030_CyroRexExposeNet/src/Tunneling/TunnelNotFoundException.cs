/*
 * Exception for a tunnel that was not found, looked up either by tunnel ID or by subdomain name.
 * Unlike the subdomain exceptions, it stores the identifier itself in TunnelId or SubdomainName.
 * It passes only the message and inner exception to TunnelingException. At most one of the two
 * properties is set, and constructors without an identifier leave both null.
 */
using System.Diagnostics.CodeAnalysis;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Tunneling;

public class TunnelNotFoundException : TunnelingException
{
    public TunnelNotFoundException() : this(default(SubdomainName?), CreateDefaultMessage(default(TunnelId?)))
    { }

    public TunnelNotFoundException(TunnelId? tunnelId)
        : this(tunnelId, CreateDefaultMessage(tunnelId))
    { }

    public TunnelNotFoundException(string? message) : this(default(SubdomainName?), message)
    { }

    public TunnelNotFoundException(TunnelId? tunnelId, string? message) : this(tunnelId, message, null)
    { }

    public TunnelNotFoundException(SubdomainName? subdomainName, string? message) : this(subdomainName, message, null)
    { }

    public TunnelNotFoundException(string? message, Exception innerException)
        : this(default(SubdomainName?), message, innerException)
    { }

    public TunnelNotFoundException(TunnelId? tunnelId, string? message, Exception innerException)
        : base(Mask.AsNullWhenEmpty(message) ?? CreateDefaultMessage(tunnelId), innerException)
    {
        TunnelId = tunnelId;
    }

    public TunnelNotFoundException(SubdomainName? subdomainName, string? message, Exception innerException)
        : base(Mask.AsNullWhenEmpty(message) ?? CreateDefaultMessage(subdomainName), innerException)
    {
        SubdomainName = subdomainName;
    }

    /// <summary>
    /// Only the TunnelId constructors fill this property. Check both properties to learn how the
    /// tunnel was looked up.
    /// </summary>
    public TunnelId? TunnelId { get; }
    public SubdomainName? SubdomainName { get; }

    private static string CreateDefaultMessage(TunnelId? tunnelId = default)
    {
        return tunnelId is not null
            ? $"Tunnel with ID '{tunnelId.Value}' was not found."
            : "Tunnel was not found.";
    }

    private static string CreateDefaultMessage(SubdomainName? subdomainName = default)
    {
        // The name is quoted as given, as in "Tunnel with name 'api' was not found.". A null or
        // empty name falls back to the generic text.
        return subdomainName is not null and not { IsEmpty: true }
            ? $"Tunnel with name '{subdomainName}' was not found."
            : "Tunnel was not found.";
    }
}
