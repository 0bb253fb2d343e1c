/*
 * Enumerates a Plu's per-purchase-type entries and looks up one entry by purchase type.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;

    public interface IPluPurchaseTypes : IEnumerable<PluPurchaseType>
    {
        PluPurchaseType GetForPurchaseTypeOrDefault(PurchaseType purchaseType);

        bool TryGetForPurchaseType(PurchaseType purchaseType, out PluPurchaseType pluPurchaseType);

        bool IsEnabled(PurchaseType purchaseType);

        /// <summary>
        /// Both the argument and the result are nullable, unlike the plain byte VatCategory on
        /// IPlu.
        /// </summary>
        int? GetVatCategory(PurchaseType? purchaseType);

        PluPurchaseType GetOrCreateForPurchaseType(PurchaseType purchaseType);
    }
}
