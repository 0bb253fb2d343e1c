/*
 * Maps a supplier row of a stock item to StockItemSupplierInfo, carrying the partner's company ID
 * and its sequence number, the usual price, delivery time, currency and note.
 */
using System;

namespace CyroRex.KrosOmegaClient.Models
{
    internal static class T204_KartaDodavatelExtensions
    {
        internal static StockItemSupplierInfo ToStockItemSupplierInfo(this T204_KartaDodavatel self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            // Only the sequence numbers and delivery time are cast; price, currency and note are
            // copied as they are.
            return new StockItemSupplierInfo
            {
                PartnerCRN = self.C051_PartnerICO,
                PartnerCRNOrderNumber = (int?)self.C052_PartnerICOPoradoveCislo,
                OrderNumber = (long?)self.C020_PoradoveCislo,
                CommonPrice = self.C100_BeznaCena,
                DeliveryTime = (int?)self.C101_DodaciaLehota,
                Currency = self.C200_Mena,
                Note = self.C097_Poznamka
            };
        }
    }
}
