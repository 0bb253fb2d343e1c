/*
 * Policy name constant whose value equals its identifier, "Default".
 */
namespace WellaLio.API.Authentication;

public static class PolicyNames
{
    public const string Default = nameof(Default);
}
