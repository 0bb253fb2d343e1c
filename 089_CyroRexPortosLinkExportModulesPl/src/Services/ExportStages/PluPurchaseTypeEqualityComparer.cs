/*
 * Compares PluPurchaseType values by PurchaseType, Enabled and VatCategory. Two nulls count as
 * equal and a single null as unequal. Instance holds one shared comparer.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services.ExportStages
{
    internal class PluPurchaseTypeEqualityComparer : IEqualityComparer<CyroRex.mPOS.Core.Models.PluPurchaseType>
    {
        public static readonly PluPurchaseTypeEqualityComparer Instance = new PluPurchaseTypeEqualityComparer();

        public bool Equals(CyroRex.mPOS.Core.Models.PluPurchaseType x, CyroRex.mPOS.Core.Models.PluPurchaseType y)
        {
            if (y == null && x == null)
                return true;
            else if (x == null || y == null)
                return false;
            else
                return x.PurchaseType == y.PurchaseType && x.Enabled == y.Enabled && x.VatCategory == y.VatCategory;
        }

        /// <summary>
        /// Hashes exactly the three fields Equals compares, so equal instances always get equal
        /// hashes.
        /// </summary>
        public int GetHashCode(CyroRex.mPOS.Core.Models.PluPurchaseType o) => System.HashCode.Combine(o.PurchaseType, o.Enabled, o.VatCategory);
    }
}
