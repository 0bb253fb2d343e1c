/*
 * Assembles a StockTransferItem from a movement line row plus related rows: the stock card
 * supplies the item name, the outline row supplies codes and names, the supplier card supplies the
 * card number, and the worker row supplies the worker's code and names. Only the line row is
 * required. When a related row is null, the conditional access leaves its fields null.
 */
using System;

namespace CyroRex.KrosOmegaClient.Models
{
    internal static class T211_PohybyExtensions
    {
        internal static StockTransferItem ToStockTransferItem(this T211_Pohyby self, T201_SkladovaKarta plu,
            T011_Outline stockTransferOrderInfo,
            T204_KartaDodavatel stockItemSupplierInfo, T105_Pracovnici userInfo)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            // UnitPrice is the only value forced to be non-null, so a missing unit price becomes
            // 0. The outline row's code and name fill the centre, order and operation pairs alike.
            // The supplier card number fills both CardNumber and ExternalCardNumber. The
            // prices-with-VAT flag is true only when its column equals 1.
            return new StockTransferItem
            {
                StockItemName = plu?.C100_Nazov,
                Quantity = (decimal?)self.C100_Mnozstvo,
                UnitPrice = (decimal)self.C101_JednotkovaCena.GetValueOrDefault(),
                CardNumber = stockItemSupplierInfo?.C030_CisloKarty,
                IncidentialUnitCosts = (decimal?)self.C104_VedlajsieNaklady,
                UnitPriceInForeignCurrency = self.C108_JednotkovaCenaZM,
                CatalogPriceBrutto = (decimal?)self.C113_JCenaCennikova,
                DiscountRate = (decimal?)self.C112_PercZlava,
                DerivedMeasurementUnit = self.C120_MJ,
                DerivedMeasurementUnitQuantity = (decimal?)self.C121_MJ_Mnozstvo,
                ExternalCardNumber = stockItemSupplierInfo?.C030_CisloKarty,
                Rounding = (decimal?)self.C123_Zaokruhlenie,
                RoundingMethod = (RoundingMethod?)self.C124_SposobZaokruhlenia,
                VATRate = (int?)self.C125_SadzbaDPH,
                SecondaryRoundingMethod = (RoundingMethod?)self.C126_Zaokruhlenie2Sposob,
                UnitPriceWithVAT = (decimal?)self.C131_JednotkovaCenaSDPH,
                PricesAreGivenWithVAT = self.C132_CenyZadaneSDPH == 1,
                CatalogUnitPriceBruttoWithVAT = (decimal?)self.C133_JCenaCennikovaSDPH,
                UnitDiscount = (decimal?)self.C134_JZlavaBezDPH,
                UnitDiscountWithVAT = (decimal?)self.C135_JZlavaSDPH,
                CenterCode = stockTransferOrderInfo?.C021_Kod,
                CenterName = stockTransferOrderInfo?.C101_Nazov,
                OrderCode = stockTransferOrderInfo?.C021_Kod,
                OrderName = stockTransferOrderInfo?.C101_Nazov,
                OperationCode = stockTransferOrderInfo?.C021_Kod,
                OperationName = stockTransferOrderInfo?.C101_Nazov,
                WorkerCode = userInfo?.C021_Kod,
                WorkerName = userInfo?.C100_Meno,
                WorkerSurname = userInfo?.C101_Priezvisko
            };
        }
    }
}
