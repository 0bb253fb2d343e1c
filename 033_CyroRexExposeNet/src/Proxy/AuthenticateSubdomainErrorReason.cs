/*
 * Reasons a subdomain authentication fails, each a distinct negative value.
 */
namespace CyroRex.Expose.Net.Proxy;

public enum AuthenticateSubdomainErrorReason
{
    NotFound = -1,
    Forbidden = -2,
    Invalid = -3,
    InUse = -4
}
