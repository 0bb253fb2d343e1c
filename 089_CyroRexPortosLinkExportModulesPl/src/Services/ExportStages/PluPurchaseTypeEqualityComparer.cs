using System.Collections.Generic;

namespace CyroRex.Portos.Link.ExportModules.Plus.Xls.Services.ExportStages
{
    /// <summary>
    /// Compares purchase-type settings by PurchaseType, Enabled and VatCategory only. Two nulls are
    /// equal; a null and a non-null are not.
    /// </summary>
    internal class PluPurchaseTypeEqualityComparer : IEqualityComparer<CyroRex.mPOS.Core.Models.PluPurchaseType>
    {
        public static readonly PluPurchaseTypeEqualityComparer Instance = new PluPurchaseTypeEqualityComparer();

        public bool Equals(CyroRex.mPOS.Core.Models.PluPurchaseType b1, CyroRex.mPOS.Core.Models.PluPurchaseType b2)
        {
            if (b2 == null && b1 == null)
                return true;
            else if (b1 == null || b2 == null)
                return false;
            else
                return b1.PurchaseType == b2.PurchaseType && b1.Enabled == b2.Enabled && b1.VatCategory == b2.VatCategory;
        }

        /// <summary>
        /// Uses the same three fields as Equals, so equal items always hash the same.
        /// </summary>
        public int GetHashCode(CyroRex.mPOS.Core.Models.PluPurchaseType o) => System.HashCode.Combine(o.PurchaseType, o.Enabled, o.VatCategory);
    }
}
