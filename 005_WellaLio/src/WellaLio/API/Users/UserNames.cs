/*
 * Constants for well-known user names, such as the admin account's name.
 */
namespace WellaLio.API.Users
{
    public static class UserNames
    {
        public const string Admin = "admin";
    }
}
