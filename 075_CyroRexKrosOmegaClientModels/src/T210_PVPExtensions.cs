/*
 * Builds a StockTransfer model from a stock movement document row and tags it with the name of the
 * stock it belongs to. The first overload takes the stock row, reads only its name and passes it
 * to the second overload, which does the mapping. Separate day, month and year columns are
 * combined into dates. The accounting-method code goes through
 * StockTransferAccountingTypeConverter, and integer flag columns become booleans.
 */
using System;

namespace CyroRex.KrosOmegaClient.Models
{
    internal static class T210_PVPExtensions
    {
        internal static StockTransfer ToStockTransfer(this T210_PVP self, T200_Sklad stock)
        {
            // The stock row is checked here because its name is read before the other overload
            // checks the movement row.
            if (stock == null) throw new ArgumentNullException(nameof(stock));

            var stockName = stock.C100_Nazov;

            return ToStockTransfer(self, stockName);
        }

        internal static StockTransfer ToStockTransfer(this T210_PVP self, string stockName)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            // If any part of the issue date is missing, DateOfIssue stays at DateTime.MinValue and
            // is never null. Parts that do not form a valid date, such as month 13, make the
            // DateTime constructor throw ArgumentOutOfRangeException.
            var dateOfIssue = default(DateTime);
            if (self.C062_Rok != null && self.C061_Mes != null && self.C060_Den != null)
                dateOfIssue = new DateTime(self.C062_Rok.Value, self.C061_Mes.Value, self.C060_Den.Value);

            // The invoice date, by contrast, stays null unless all three of its columns are
            // present.
            DateTime? invoiceDateOfIssue = null;
            if (self.C065_RokDVDP != null && self.C064_MesDVDP != null && self.C063_DenDVDP != null)
                invoiceDateOfIssue = new DateTime(self.C065_RokDVDP.Value, self.C064_MesDVDP.Value, self.C063_DenDVDP.Value);

            var accountingType = StockTransferAccountingTypeConverter.Convert(self.C024_KodSposobZauctovania);

            // Type and SubType read .Value, so a row where either movement-type column is null
            // throws InvalidOperationException here. A flag counts as true only when its column
            // holds exactly 1, so 0, 2 or null all give false. The stock name fills both StoreName
            // and StockName, and Unused is always set to null.
            return new StockTransfer
            {
                StoreName = stockName,
                DocumentNumber = self.C030_CisloPVP,
                Type = (StockTransferType)self.C100_TypPohybu.Value,
                SubType = (StockTransferSubType)self.C103_PodTypPohybu.Value,
                PartnerCompanyName = self.C044_PartnerFirmaMeno,
                PartnerCRN = self.C051_PartnerICO,
                DateOfIssue = dateOfIssue,
                TallyCode = self.C022_KodEvidencia,
                SequenceCode = self.C023_KodCiselnaRada,
                PartnerInternalNumber = self.C039_PartnerInterneCislo,
                PartnerCode = self.C021_PartnerKod,
                PartnerCentre = self.C045_PartnerFirmaStredisko,
                PartnerStore = self.C046_PartnerFirmaPrevadzka,
                PartnerStreet = self.C047_PartnerUlica,
                PartnerZipCode = self.C048_PartnerPSC,
                PartnerCity = self.C049_PartnerMesto,
                DeliveryNoteNumber = self.C104_DodaciList,
                InvoiceNumber = self.C105_Faktura,
                SignedBy = self.C106_Vystavil,
                Currency = self.C200_Mena,
                IncidentalCostsQuantity = (decimal?)self.C197_MnozstvoJednotkyVedl,
                IncidentalCostsExchangeRate = (decimal?)self.C198_KurzBankaVedl,
                IncidentalCostsTotal = self.C101_VedlajsieNaklady,
                IncidentalCostsInDomesticCurrency = self.C199_IneVedlajsie,
                IncidentalCostsInForeignCurrency = self.C210_SumaSpoluZahranicnaMena,
                QuantityOfUnit = (decimal?)self.C201_MnozstvoJednotky,
                ExchangeRate = (decimal?)self.C203_KurzBanka,
                TimeOfIssue = self.C059_Cas,
                DoExportToOrderSystem = self.C120_ObjednavkovySystem == 1,
                Unused = null,
                DoAccountRecyclingFund = self.C142_RecFond == 1,
                PartnerCRNNumber = self.C052_PartnerICOPoradoveCislo,
                AccountingType = accountingType,
                Rounding = self.C225_ZaokruhleniePolozky,
                DoUseCashRegisterVATCalculationMethod = self.C131_SposobVypoctuDPH == 1,
                DoUseOldMethodOfVATCalculation = self.C235_StarySposobVypoctuDPHAkoKasa == 1,
                InvoiceDateOfIssue = invoiceDateOfIssue,
                StockName = stockName,
                TotalAmountWithoutVat = (decimal?)self.C211_SumaSpolu,
                TotalAmountWithVat = (decimal?)self.C212_SumaSpoluSDPH
            };
        }
    }
}
