/*
 * Registration kinds: receipt (0) or location (1).
 */
namespace WellaLio.Core.Data
{
    public enum RegistrationType
    {
        Receipt = 0,

        Location = 1
    }
}
