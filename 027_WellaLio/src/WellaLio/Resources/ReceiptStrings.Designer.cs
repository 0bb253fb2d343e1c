namespace WellaLio.Resources {
    /// <summary>
    ///   A strongly-typed resource class for the texts and layout formats of the printed receipts
    ///   (the receipt printer base reads them through a static import). The .resx that holds the
    ///   values is not shipped with this repository, so every lookup throws
    ///   MissingManifestResourceException.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal static class ReceiptStrings {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("WellaLio.Resources.ReceiptStrings", typeof(ReceiptStrings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        private static string GetString(string name) => ResourceManager.GetString(name, Culture);

        internal static string FinalAmount => GetString("FinalAmount");

        internal static string ReceiptItemsSectionHeader => GetString("ReceiptItemsSectionHeader");

        internal static string ReceiptItemsSectionVatRateOrUnitPriceHeader => GetString("ReceiptItemsSectionVatRateOrUnitPriceHeader");

        internal static string ReceiptItemsSectionDashOne => GetString("ReceiptItemsSectionDashOne");

        internal static string ReceiptItemsSectionDashThree => GetString("ReceiptItemsSectionDashThree");

        internal static string ReceiptItemsSectionReturnedFormat => GetString("ReceiptItemsSectionReturnedFormat");

        internal static string ReceiptItemsSectionDefaultFormat => GetString("ReceiptItemsSectionDefaultFormat");

        internal static string ReceiptItemsSectionDefaultFormatWithVat => GetString("ReceiptItemsSectionDefaultFormatWithVat");

        internal static string ReceiptItemsSectionVoucherDiscountedFormat => GetString("ReceiptItemsSectionVoucherDiscountedFormat");

        internal static string ReceiptItemsSectionVoucherDiscountedFormatWithVat => GetString("ReceiptItemsSectionVoucherDiscountedFormatWithVat");

        internal static string ReceiptItemsSectionUnitPriceFormat => GetString("ReceiptItemsSectionUnitPriceFormat");

        internal static string ReceiptFormatter_AmountSuffix => GetString("ReceiptFormatter_AmountSuffix");

        internal static string ReceiptFormatter_AmountToBePaid => GetString("ReceiptFormatter_AmountToBePaid");

        internal static string ReceiptFormatter_ColonSymbol => GetString("ReceiptFormatter_ColonSymbol");

        internal static string ReceiptFormatter_EnterVoucherCodeInfoLabel => GetString("ReceiptFormatter_EnterVoucherCodeInfoLabel");

        internal static string ReceiptFormatter_FormatZeroDecimals => GetString("ReceiptFormatter_FormatZeroDecimals");

        internal static string ReceiptFormatter_GarleLiaReceiptIdInfoLabel => GetString("ReceiptFormatter_GarleLiaReceiptIdInfoLabel");

        internal static string ReceiptFormatter_NegativeDiscountsSummaryText => GetString("ReceiptFormatter_NegativeDiscountsSummaryText");

        internal static string ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderDeprecatedText => GetString("ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderDeprecatedText");

        internal static string ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderText => GetString("ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderText");

        internal static string ReceiptFormatter_NotTaxableTaxSummaryHeaderText => GetString("ReceiptFormatter_NotTaxableTaxSummaryHeaderText");

        internal static string ReceiptFormatter_OKPInfoLabel => GetString("ReceiptFormatter_OKPInfoLabel");

        internal static string ReceiptFormatter_Offline => GetString("ReceiptFormatter_Offline");

        internal static string ReceiptFormatter_OnlineVerification => GetString("ReceiptFormatter_OnlineVerification");

        internal static string ReceiptFormatter_PKPInfoLabel => GetString("ReceiptFormatter_PKPInfoLabel");

        internal static string ReceiptFormatter_PositiveDiscountsSummaryText => GetString("ReceiptFormatter_PositiveDiscountsSummaryText");

        internal static string ReceiptFormatter_ReceiptDate => GetString("ReceiptFormatter_ReceiptDate");

        internal static string ReceiptFormatter_ReceiptIssueNumber => GetString("ReceiptFormatter_ReceiptIssueNumber");

        internal static string ReceiptFormatter_ReceiptNumber => GetString("ReceiptFormatter_ReceiptNumber");

        internal static string ReceiptFormatter_ReferenceCodeInfoLabel => GetString("ReceiptFormatter_ReferenceCodeInfoLabel");

        internal static string ReceiptFormatter_RoundingSymbol => GetString("ReceiptFormatter_RoundingSymbol");

        internal static string ReceiptFormatter_SimulatedReceipt => GetString("ReceiptFormatter_SimulatedReceipt");

        internal static string ReceiptFormatter_TaxSummaryDeprecatedText => GetString("ReceiptFormatter_TaxSummaryDeprecatedText");

        internal static string ReceiptFormatter_TaxSummaryText => GetString("ReceiptFormatter_TaxSummaryText");

        internal static string ReceiptFormatter_TotalSummaryText => GetString("ReceiptFormatter_TotalSummaryText");

        internal static string ReceiptFormatter_UnsupportedReceiptType => GetString("ReceiptFormatter_UnsupportedReceiptType");

        internal static string ReceiptFormatter_VatPositiveSummaryText => GetString("ReceiptFormatter_VatPositiveSummaryText");

        internal static string ReceiptFormatter_VatRateSymbolText => GetString("ReceiptFormatter_VatRateSymbolText");

        internal static string ReceiptFormatter_VatRateTaxSummaryColumnHeaderDeprecatedText => GetString("ReceiptFormatter_VatRateTaxSummaryColumnHeaderDeprecatedText");

        internal static string ReceiptFormatter_VatRateTaxSummaryColumnHeaderText => GetString("ReceiptFormatter_VatRateTaxSummaryColumnHeaderText");

        internal static string ReceiptFormatter_VatRateTaxSummaryHeaderText => GetString("ReceiptFormatter_VatRateTaxSummaryHeaderText");

        internal static string ReceiptFormatter_VatTotalSummaryDeprecatedText => GetString("ReceiptFormatter_VatTotalSummaryDeprecatedText");

        internal static string ReceiptFormatter_VatTotalSummaryText => GetString("ReceiptFormatter_VatTotalSummaryText");

        internal static string ReceiptFormatter_VerifyOnlineLabel => GetString("ReceiptFormatter_VerifyOnlineLabel");

        internal static string ReceiptFormatter_VoucherCodeInfoLabel => GetString("ReceiptFormatter_VoucherCodeInfoLabel");

        /// <summary>
        ///   The labels that narrow receipts print in front of the receipt number and date.
        /// </summary>
        internal static class ReceiptFormatter_ReceiptDateTime {
            internal static string ReceiptNumber => GetString("ReceiptFormatter_ReceiptDateTime_ReceiptNumber");

            internal static string ReceiptDate => GetString("ReceiptFormatter_ReceiptDateTime_ReceiptDate");
        }

        /// <summary>
        ///   The label that narrow receipts print in front of the paragon number.
        /// </summary>
        internal static class ReceiptFormatter_ReceiptIssueDateTime {
            internal static string ReceiptNumber => GetString("ReceiptFormatter_ReceiptIssueDateTime_ReceiptNumber");
        }
    }
}
