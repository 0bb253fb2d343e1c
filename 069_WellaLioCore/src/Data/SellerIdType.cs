/*
 * Seller identifier type: DIC (0) or ICDPH (1).
 */
namespace WellaLio.Core.Data
{
    public enum SellerIdType
    {
        DIC = 0,

        ICDPH = 1
    }
}
