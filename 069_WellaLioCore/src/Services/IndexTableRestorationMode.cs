/*
 * Selects between full and backwards partial restoration of an index table.
 */
namespace WellaLio.Core.Services
{
    public enum IndexTableRestorationMode
    {
        Full,
        BackwardsPartial,
    }
}
