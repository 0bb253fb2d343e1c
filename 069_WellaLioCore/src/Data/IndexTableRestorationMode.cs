/*
 * Chooses between a full and a backwards partial index table restoration.
 */
namespace WellaLio.Core.Data
{
    public enum IndexTableRestorationMode
    {
        Full = 0,

        BackwardsPartial = 1
    }
}
