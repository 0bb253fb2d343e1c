/*
 * Maps a stock row from the accounting data to the Stock model, copying its name, code, address,
 * pricing scheme, unit, ledger accounts, note, VAT rate and surcharge values.
 */
using System;

namespace CyroRex.KrosOmegaClient.Models
{
    internal static class T200_SkladExtensions
    {
        internal static Stock ToStock(this T200_Sklad self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            // Code columns are cast straight to nullable enums, so a null column stays null and a
            // number with no named member passes through without error.
            return new Stock
            {
                Name = self.C100_Nazov,
                Code = self.C021_Kod,

                Street = self.C047_Ulica,
                PostalCode = self.C048_PSC,
                City = self.C049_Mesto,

                PricingScheme = (StockPricingScheme?)self.C101_SkladovaCena,

                MeasurementUnit = self.C108_Jednotka,

                SyntheticAccount = self.C225_SyntetickyUcet,
                AnalyticalAccount = self.C226_AnalytickyUcet,
                SyntheticInvoicingAccount = self.C227_SyntetickyUcetFakt,
                AnalyticalInvoicingAccount = self.C228_AnalytickyUcetFakt,

                Note = self.C097_Poznamka,

                VATRate = (VATRate?)self.C109_SadzbaDPH,
                ImportSurchage = (decimal?)self.C110_DovoznaPrirazka,
                Toll = (decimal?)self.C111_Clo
            };
        }
    }
}
