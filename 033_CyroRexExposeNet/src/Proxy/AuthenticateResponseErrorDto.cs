/*
 * Record describing a failed authentication response, holding an optional message and optional
 * per-subdomain errors, with constructors that chain into one.
 */
using FluentValidation;
using System;

namespace CyroRex.Expose.Net.Proxy;

public record AuthenticateResponseErrorDto
{
    /// <summary>
    /// Leaves both properties null.
    /// </summary>
    public AuthenticateResponseErrorDto() { }
    /// <summary>
    /// Gives an empty subdomain array, not null.
    /// </summary>
    public AuthenticateResponseErrorDto(string message) : this(message, Array.Empty<AuthenticateResponseSubdomainErrorDto>()) { }
    public AuthenticateResponseErrorDto(params AuthenticateResponseSubdomainErrorDto[] subdomains) : this(null, subdomains) { }
    public AuthenticateResponseErrorDto(string? message, params AuthenticateResponseSubdomainErrorDto[] subdomains)
    {
        this.Message = message;
        this.Subdomains = subdomains;
    }

    public string? Message { get; init; }
    public AuthenticateResponseSubdomainErrorDto[]? Subdomains { get; init; }
}
