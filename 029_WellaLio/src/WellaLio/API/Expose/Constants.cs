/*
 * Holds a single shared string, "Expose", named ExposeClient.
 */
namespace WellaLio.API.Expose;

internal static class Constants
{
    public static readonly string ExposeClient = "Expose";
}
