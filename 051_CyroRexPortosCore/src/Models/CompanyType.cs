/*
 * Flag set describing whether a company supplies, purchases, or both.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// The values are powers of two, so Supplier | Purchaser is 3 and Unknown (0) means no flag;
    /// HasFlag(Unknown) is always true.
    /// </summary>
    [Flags]
    public enum CompanyType
    {
        Unknown = 0,
        Supplier = 1,
        Purchaser = 2
    }
}
