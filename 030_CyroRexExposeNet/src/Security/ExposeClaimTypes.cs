/*
 * Claim type URIs for the organization, subdomain and proxy timeout claims read from a
 * ClaimsPrincipal. They are compile-time constants, so claims are found only when the issuer uses
 * exactly the same strings.
 */
namespace CyroRex.Expose.Net.Security;

public class ExposeClaimTypes
{
    public const string ExposeOrganizationIdentifier = "http://www.schemas.cyrorex.sk/ws/2023/03/identity/claims/exposeorgidentifierclaim";
    public const string OrganizationIdentifier = "http://www.schemas.cyrorex.sk/ws/2023/03/identity/claims/orgidentifierclaim";
    public const string SubdomainIdentifier = "http://www.schemas.cyrorex.sk/ws/2025/05/identity/claims/subdomainidentifierclaim";

    public const string ProxyClientConnectionTimeout = "http://www.schemas.cyrorex.sk/ws/2025/05/identity/claims/proxyclientconnectiontimeoutclaim";
    public const string ProxyEndpointConnectionTimeout = "http://www.schemas.cyrorex.sk/ws/2025/05/identity/claims/proxyendpointconnectiontimeoutclaim";
}
