namespace App.Serialization;

/// <summary>
/// A strongly-typed resource class for the texts and layout formats of printed receipts (the seller's identity block,
/// the receipt layouts and the non-fiscal slip). The .resx
/// that holds the values is not shipped with this repository, so every lookup throws
/// MissingManifestResourceException.
/// </summary>
internal static class Resources
{
    private static global::System.Resources.ResourceManager? resourceMan;

    internal static global::System.Resources.ResourceManager ResourceManager =>
        resourceMan ??= new global::System.Resources.ResourceManager("App.Serialization.Resources", typeof(Resources).Assembly);

    internal static global::System.Globalization.CultureInfo? Culture { get; set; }

    private static string GetString(string name) => ResourceManager.GetString(name, Culture)!;

    /// <summary>The label before the address of the organisation unit.</summary>
    internal static string OrganizationUnitAddress => GetString(nameof(OrganizationUnitAddress));

    /// <summary>The line printed when the organisation unit has no address of its own.</summary>
    internal static string SeatPlace => GetString(nameof(SeatPlace));

    /// <summary>Format of the IČO with its label ({0}: the IČO).</summary>
    internal static string ICOColon => GetString(nameof(ICOColon));

    /// <summary>Shorter format of the IČO with its label, for narrow lines ({0}: the IČO).</summary>
    internal static string ICOColonCondensed => GetString(nameof(ICOColonCondensed));

    /// <summary>The text in place of a missing IČO.</summary>
    internal static string ICOMissing => GetString(nameof(ICOMissing));

    /// <summary>The IČO label on a line of its own.</summary>
    internal static string ICONewline => GetString(nameof(ICONewline));

    /// <summary>Format of the IČ DPH with its label ({0}: the IČ DPH).</summary>
    internal static string ICDPHColon => GetString(nameof(ICDPHColon));

    /// <summary>Shorter format of the IČ DPH with its label, for narrow lines ({0}: the IČ DPH).</summary>
    internal static string ICDPHColonCondensed => GetString(nameof(ICDPHColonCondensed));

    /// <summary>The IČ DPH label on a line of its own.</summary>
    internal static string ICDPHNewline => GetString(nameof(ICDPHNewline));

    /// <summary>Format of the DIČ with its label ({0}: the DIČ).</summary>
    internal static string DICColon => GetString(nameof(DICColon));

    /// <summary>The DIČ label on a line of its own.</summary>
    internal static string DICNewline => GetString(nameof(DICNewline));

    /// <summary>Format of the cash register code with its label ({0}: the code).</summary>
    internal static string ORPColon => GetString(nameof(ORPColon));

    /// <summary>The cash register code label on a line of its own.</summary>
    internal static string ORPNewline => GetString(nameof(ORPNewline));

    /// <summary>The watermark line of invalid receipts and price-information slips.</summary>
    internal static string Invalid => GetString(nameof(Invalid));

    /// <summary>The empty line that opens a non-fiscal slip.</summary>
    internal static string EmptyLine => GetString(nameof(EmptyLine));

    /// <summary>The title of a non-fiscal slip.</summary>
    internal static string Nonfiscal => GetString(nameof(Nonfiscal));

    /// <summary>The label before the invoice number on invoice receipts.</summary>
    internal static string InvoiceNumber => GetString(nameof(InvoiceNumber));

    /// <summary>The label of the receipt amount less its rounding on invoice receipts.</summary>
    internal static string RoundedReceiptAmount => GetString(nameof(RoundedReceiptAmount));

    /// <summary>The text after the total of invalid receipts, paragons and invoices.</summary>
    internal static string TotalSuffix => GetString(nameof(TotalSuffix));

    /// <summary>The title of the total on a deposit slip.</summary>
    internal static string DepositAmount => GetString(nameof(DepositAmount));

    /// <summary>The title of the total on a withdrawal slip.</summary>
    internal static string WithdrawAmount => GetString(nameof(WithdrawAmount));

    // The texts and layout formats of the fiscal receipt layouts (ReceiptPrinterBase reads them through a static import).

    internal static string FinalAmount => GetString(nameof(FinalAmount));

    internal static string ReceiptItemsSectionHeader => GetString(nameof(ReceiptItemsSectionHeader));

    internal static string ReceiptItemsSectionVatRateOrUnitPriceHeader => GetString(nameof(ReceiptItemsSectionVatRateOrUnitPriceHeader));

    internal static string ReceiptItemsSectionDashOne => GetString(nameof(ReceiptItemsSectionDashOne));

    internal static string ReceiptItemsSectionDashThree => GetString(nameof(ReceiptItemsSectionDashThree));

    internal static string ReceiptItemsSectionReturnedFormat => GetString(nameof(ReceiptItemsSectionReturnedFormat));

    internal static string ReceiptItemsSectionDefaultFormat => GetString(nameof(ReceiptItemsSectionDefaultFormat));

    internal static string ReceiptItemsSectionDefaultFormatWithVat => GetString(nameof(ReceiptItemsSectionDefaultFormatWithVat));

    internal static string ReceiptItemsSectionVoucherDiscountedFormat => GetString(nameof(ReceiptItemsSectionVoucherDiscountedFormat));

    internal static string ReceiptItemsSectionVoucherDiscountedFormatWithVat => GetString(nameof(ReceiptItemsSectionVoucherDiscountedFormatWithVat));

    internal static string ReceiptItemsSectionUnitPriceFormat => GetString(nameof(ReceiptItemsSectionUnitPriceFormat));

    internal static string ReceiptFormatter_AmountSuffix => GetString(nameof(ReceiptFormatter_AmountSuffix));

    internal static string ReceiptFormatter_AmountToBePaid => GetString(nameof(ReceiptFormatter_AmountToBePaid));

    internal static string ReceiptFormatter_ColonSymbol => GetString(nameof(ReceiptFormatter_ColonSymbol));

    internal static string ReceiptFormatter_EnterVoucherCodeInfoLabel => GetString(nameof(ReceiptFormatter_EnterVoucherCodeInfoLabel));

    internal static string ReceiptFormatter_FormatZeroDecimals => GetString(nameof(ReceiptFormatter_FormatZeroDecimals));

    internal static string ReceiptFormatter_GarleLiaReceiptIdInfoLabel => GetString(nameof(ReceiptFormatter_GarleLiaReceiptIdInfoLabel));

    internal static string ReceiptFormatter_NegativeDiscountsSummaryText => GetString(nameof(ReceiptFormatter_NegativeDiscountsSummaryText));

    internal static string ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderDeprecatedText => GetString(nameof(ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderDeprecatedText));

    internal static string ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderText => GetString(nameof(ReceiptFormatter_NotTaxableTaxSummaryColumnHeaderText));

    internal static string ReceiptFormatter_NotTaxableTaxSummaryHeaderText => GetString(nameof(ReceiptFormatter_NotTaxableTaxSummaryHeaderText));

    internal static string ReceiptFormatter_OKPInfoLabel => GetString(nameof(ReceiptFormatter_OKPInfoLabel));

    internal static string ReceiptFormatter_Offline => GetString(nameof(ReceiptFormatter_Offline));

    internal static string ReceiptFormatter_OnlineVerification => GetString(nameof(ReceiptFormatter_OnlineVerification));

    internal static string ReceiptFormatter_PKPInfoLabel => GetString(nameof(ReceiptFormatter_PKPInfoLabel));

    internal static string ReceiptFormatter_PositiveDiscountsSummaryText => GetString(nameof(ReceiptFormatter_PositiveDiscountsSummaryText));

    internal static string ReceiptFormatter_ReceiptDate => GetString(nameof(ReceiptFormatter_ReceiptDate));

    internal static string ReceiptFormatter_ReceiptIssueNumber => GetString(nameof(ReceiptFormatter_ReceiptIssueNumber));

    internal static string ReceiptFormatter_ReceiptNumber => GetString(nameof(ReceiptFormatter_ReceiptNumber));

    internal static string ReceiptFormatter_ReferenceCodeInfoLabel => GetString(nameof(ReceiptFormatter_ReferenceCodeInfoLabel));

    internal static string ReceiptFormatter_RoundingSymbol => GetString(nameof(ReceiptFormatter_RoundingSymbol));

    internal static string ReceiptFormatter_SimulatedReceipt => GetString(nameof(ReceiptFormatter_SimulatedReceipt));

    internal static string ReceiptFormatter_TaxSummaryDeprecatedText => GetString(nameof(ReceiptFormatter_TaxSummaryDeprecatedText));

    internal static string ReceiptFormatter_TaxSummaryText => GetString(nameof(ReceiptFormatter_TaxSummaryText));

    internal static string ReceiptFormatter_TotalSummaryText => GetString(nameof(ReceiptFormatter_TotalSummaryText));

    internal static string ReceiptFormatter_UnsupportedReceiptType => GetString(nameof(ReceiptFormatter_UnsupportedReceiptType));

    internal static string ReceiptFormatter_VatPositiveSummaryText => GetString(nameof(ReceiptFormatter_VatPositiveSummaryText));

    internal static string ReceiptFormatter_VatRateSymbolText => GetString(nameof(ReceiptFormatter_VatRateSymbolText));

    internal static string ReceiptFormatter_VatRateTaxSummaryColumnHeaderDeprecatedText => GetString(nameof(ReceiptFormatter_VatRateTaxSummaryColumnHeaderDeprecatedText));

    internal static string ReceiptFormatter_VatRateTaxSummaryColumnHeaderText => GetString(nameof(ReceiptFormatter_VatRateTaxSummaryColumnHeaderText));

    internal static string ReceiptFormatter_VatRateTaxSummaryHeaderText => GetString(nameof(ReceiptFormatter_VatRateTaxSummaryHeaderText));

    internal static string ReceiptFormatter_VatTotalSummaryDeprecatedText => GetString(nameof(ReceiptFormatter_VatTotalSummaryDeprecatedText));

    internal static string ReceiptFormatter_VatTotalSummaryText => GetString(nameof(ReceiptFormatter_VatTotalSummaryText));

    internal static string ReceiptFormatter_VerifyOnlineLabel => GetString(nameof(ReceiptFormatter_VerifyOnlineLabel));

    internal static string ReceiptFormatter_VoucherCodeInfoLabel => GetString(nameof(ReceiptFormatter_VoucherCodeInfoLabel));

    /// <summary>The labels that narrow receipts print in front of the receipt number and date.</summary>
    internal static class ReceiptFormatter_ReceiptDateTime
    {
        internal static string ReceiptNumber => GetString("ReceiptFormatter_ReceiptDateTime_ReceiptNumber");

        internal static string ReceiptDate => GetString("ReceiptFormatter_ReceiptDateTime_ReceiptDate");
    }

    /// <summary>The label that narrow receipts print in front of the paragon number.</summary>
    internal static class ReceiptFormatter_ReceiptIssueDateTime
    {
        internal static string ReceiptNumber => GetString("ReceiptFormatter_ReceiptIssueDateTime_ReceiptNumber");
    }
}
