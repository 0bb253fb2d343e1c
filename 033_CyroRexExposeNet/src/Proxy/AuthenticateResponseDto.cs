/*
 * Holds the outcome of authentication. A success carries no error, and a failure carries an error
 * with an optional message and per-subdomain errors. The static factories are the intended way to
 * build either case.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Expose.Net.Proxy;

public record AuthenticateResponseDto
{
    /// <summary>
    /// MemberNotNullWhen(false) lets the nullable analysis treat Error as non-null once
    /// IsSuccessful is seen to be false. The failure factories keep that true by setting Error.
    /// </summary>
    [MemberNotNullWhen(false, nameof(Error))]
    public bool IsSuccessful { get; init;  }
    public AuthenticateResponseErrorDto? Error { get; init; }

    public static AuthenticateResponseDto Success()
    {
        return new AuthenticateResponseDto
        {
            IsSuccessful = true
        };
    }

    public static AuthenticateResponseDto Failure(AuthenticateResponseErrorDto error)
    {
        return new AuthenticateResponseDto
        {
            IsSuccessful = false,
            Error = error
        };
    }
    
    /// <summary>
    /// For example, Failure(entry) gives an error whose Message is null and whose Subdomains holds
    /// just that entry.
    /// </summary>
    public static AuthenticateResponseDto Failure(params AuthenticateResponseSubdomainErrorDto[] subdomainErrors)
    {
        return Failure(null, subdomainErrors);
    }

    public static AuthenticateResponseDto Failure(string? message, params AuthenticateResponseSubdomainErrorDto[] subdomainErrors)
    {
        return new AuthenticateResponseDto
        {
            IsSuccessful = false,
            Error = new AuthenticateResponseErrorDto
            {
                Message = message,
                Subdomains = subdomainErrors
            }
        };
    }
}
