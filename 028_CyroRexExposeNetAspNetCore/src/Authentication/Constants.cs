/*
 * Holds the role name added to every identity that the access-token handler authenticates.
 */
namespace CyroRex.Expose.Net.AspNetCore.Authentication;

public static class Constants
{
    public static readonly string ExposeRoleName = "Expose";
}
