/*
 * Distinguishes a standard cash register (0) from a portable one (1).
 */
namespace WellaLio.Core.Data
{
    public enum CashRegisterType
    {
        Standard = 0,

        Portable = 1
    }
}
