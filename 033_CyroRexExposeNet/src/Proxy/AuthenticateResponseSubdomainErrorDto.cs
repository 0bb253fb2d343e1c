/*
 * Pairs a subdomain name with the reason it was rejected during authentication. Each of the four
 * factories builds one entry with a fixed reason: not found, forbidden, invalid or in use. These
 * entries feed AuthenticateResponseDto.Failure, which wraps them into the error's Subdomains
 * array.
 */
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Proxy;

public record AuthenticateResponseSubdomainErrorDto
{
    /// <summary>
    /// The default! only silences the nullable warning. An object initializer that skips
    /// SubdomainName leaves null here despite the non-nullable type, so build entries through the
    /// factories.
    /// </summary>
    public SubdomainName SubdomainName { get; init; } = default!;
    public AuthenticateSubdomainErrorReason Reason { get; init; }

    public static AuthenticateResponseSubdomainErrorDto CreateNotFound(SubdomainName subdomainName)
    {
        return new AuthenticateResponseSubdomainErrorDto
        {
            SubdomainName = subdomainName,
            Reason = AuthenticateSubdomainErrorReason.NotFound
        };
    }

    public static AuthenticateResponseSubdomainErrorDto CreateForbidden(SubdomainName subdomainName)
    {
        return new AuthenticateResponseSubdomainErrorDto
        {
            SubdomainName = subdomainName,
            Reason = AuthenticateSubdomainErrorReason.Forbidden
        };
    }

    public static AuthenticateResponseSubdomainErrorDto CreateInvalid(SubdomainName subdomainName)
    {
        return new AuthenticateResponseSubdomainErrorDto
        {
            SubdomainName = subdomainName,
            Reason = AuthenticateSubdomainErrorReason.Invalid
        };
    }
    
    public static AuthenticateResponseSubdomainErrorDto CreateInUse(SubdomainName subdomainName)
    {
        return new AuthenticateResponseSubdomainErrorDto
        {
            SubdomainName = subdomainName,
            Reason = AuthenticateSubdomainErrorReason.InUse
        };
    }
}
