/*
 * Converts a retail price row of a stock item into StockItemRetailPriceInfo, carrying its
 * identifiers, margin, rounding, calculation type, prices, currency and exchange-rate fields.
 */
using System;

namespace CyroRex.KrosOmegaClient.Models
{
    internal static class T202_PredajneCenyExtensions
    {
        internal static StockItemRetailPriceInfo ToStockItemRetailPriceInfo(this T202_PredajneCeny self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            // Each nullable cast keeps a missing column as null. The calculation and price-entry
            // types become enums with no range check, and RetailPriceWithVAT is copied as is,
            // without a cast.
            return new StockItemRetailPriceInfo
            {
                ID = (long?)self.C000_ID,
                SerialNumber = (long?)self.C020_PoradoveCislo,
                Code = self.C021_Kod,
                Title = self.C100_Nazov,
                Margin = (decimal?)self.C101_Marza,
                Rounding = (decimal?)self.C102_Zaokruhlenie,
                CalculationType = (StockItemRetailPriceCalculationType?)self.C103_TypVypoctu,
                RetailPrice = (decimal?)self.C104_PredajnaCena,
                Currency = self.C200_Mena,
                VariableMarginID = (long?)self.C105_IDPremennaMarza,
                VariableExchangeRateID = (long?)self.C106_IDPremennaKurz,
                ExchangeRate = (decimal?)self.C107_Kurz,
                RetailPriceWithVAT = self.C108_PredajnaCenaSDPH,
                RetailPriceType = (StockItemRetailPriceType?)self.C143_CenyZadaneSDPH,
            };
        }
    }
}
