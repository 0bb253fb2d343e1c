/*
 * Authorization policy names; Default uses nameof, so its value is "Default".
 */
namespace WellaLio.API.Authentication
{
    public static class PolicyNames
    {
        public const string Default = nameof(Default);
    }
}
