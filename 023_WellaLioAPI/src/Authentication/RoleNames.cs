/*
 * Role name held as a static read-only string, "Administrator".
 */
namespace WellaLio.API.Authentication;

public static class RoleNames
{
    public static readonly string Administrator = nameof(Administrator);
}
