/*
 * Classifies a company address by its purpose; zero means the purpose is unknown.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum CompanyAddressType
    {
        Unknown = 0x00,
        Office  = 0x01,
        Billing = 0x02,
        Shipping = 0x03,
        Other = 0x04
    }
}
