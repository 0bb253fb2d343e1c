namespace App.Serialization;

/// <summary>
/// A strongly-typed resource class for the labels of the seller's identity block on printed receipts. The .resx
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
}
