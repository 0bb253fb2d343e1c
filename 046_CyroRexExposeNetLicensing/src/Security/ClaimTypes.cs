/*
 * Holds the claim type string used to look up a user's organization identifiers.
 */
namespace CyroRex.Expose.Net.Licensing.Security;

public class ClaimTypes
{
    public const string OrganizationIdentifier = "http://www.schemas.cyrorex.sk/ws/2023/03/identity/claims/orgidentifierclaim";
}
