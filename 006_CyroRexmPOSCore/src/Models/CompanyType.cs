/*
 * A flag set of company roles, so one company can be both supplier and purchaser (value 3).
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;

    [Flags]
    public enum CompanyType
    {
        Unknown   = 0x00,
        Supplier  = 0x01,
        Purchaser = 0x02
    }
}
