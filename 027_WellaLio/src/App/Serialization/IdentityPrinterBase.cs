/*
 * Writes the seller identity block into a caller's receipt buffer and returns that same buffer.
 * The order is the unit name, the corporate name and the main address, then either the unit
 * address or the SeatPlace line, and finally the ICO/ICDPH, DIC and cash register code. The
 * configured line width decides between a two-column layout and one value per line.
 */
#nullable enable
using App.Printing;
using Conversions;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Serialization;

internal abstract class IdentityPrinterBase<TOptions, TReceipt> : ReceiptRendererBase<TOptions, TReceipt> where TOptions : LineFormat
{
    public IdentityPrinterBase(TOptions formattingParameters) : base(formattingParameters)
    {
    }

    /// <summary>
    /// Both arguments are required; a null one throws ArgumentNullException before anything is
    /// written.
    /// </summary>
    protected PrintingBuffer PrintIdentity(PrintingBuffer printingBuffer, Identity identity)
    {
        if (printingBuffer is null)
        {
            throw new ArgumentNullException(nameof(printingBuffer));
        }

        if (identity is null)
        {
            throw new ArgumentNullException(nameof(identity));
        }

        IFormatProvider formatProvider = Options.FormatProvider;

        int charactersPerLine = Options.CharactersPerLine;

        IdentityOrganizationUnit identityOrganizationUnit = identity.OrganizationUnit;

        if (!String.IsNullOrEmpty(identityOrganizationUnit.OrganizationUnitName))
        {
            printingBuffer.AddText(identityOrganizationUnit.OrganizationUnitName, TextFormats.None, TextAlignment.Left);
        }

        printingBuffer.AddText(identity.CorporateBodyFullName, TextFormats.None, TextAlignment.Left);

        // The main address hides only the domestic country, while the unit address below hides any
        // country. The two are therefore compared as printed strings, not as address objects.
        string addressText = identity.PhysicalAddress.ToString(IdentityPhysicalAddressStringOptions.HideDomesicCountry);

        printingBuffer.AddText(addressText, TextFormats.None, TextAlignment.Left);

        IdentityPhysicalAddress? physicalAddress = identityOrganizationUnit.PhysicalAddress;

        if (physicalAddress is not null)
        {
            string orgUnitAddressText = physicalAddress.ToString(IdentityPhysicalAddressStringOptions.HideCountry);

            // A unit address that prints the same text as the main address is not repeated.
            if (orgUnitAddressText != addressText)
            {
                printingBuffer.AddText(Resources.OrganizationUnitAddress + orgUnitAddressText, TextFormats.None, TextAlignment.Left);
            }
        }
        else
        {
            // With no unit address, the SeatPlace resource line is printed in its place.
            printingBuffer.AddText(Resources.SeatPlace, TextFormats.None, TextAlignment.Left);
        }

        ICO? ico = identity.ICO;

        ICDPH? icdph = identity.ICDPH;

        // From 40 characters per line upward, paired values share a line as left and right
        // columns. Narrower paper puts each value on its own line, using the Newline label
        // resources.
        if (charactersPerLine >= 40)
        {
            if (ico is not null && icdph is not null)
            {
                // Condensed labels are used only for an ICO longer than 8 characters on a 40- or
                // 41-character line. For example, a 10-character ICO at width 40 is condensed, but
                // the same ICO at width 42 is not.
                bool condensed = ico.Length > 8 && charactersPerLine < 42;

                string l = condensed ? String.Format(formatProvider, Resources.ICOColonCondensed, ico) : String.Format(formatProvider, Resources.ICOColon, ico);

                string r = condensed ? String.Format(formatProvider, Resources.ICDPHColonCondensed, icdph) : String.Format(formatProvider, Resources.ICDPHColon, icdph);

                printingBuffer.AddText(l, r, TextFormats.None);
            }
            else if (ico is not null)
            {
                string text = String.Format(formatProvider, Resources.ICOColon, ico);

                printingBuffer.AddText(text, TextFormats.None, TextAlignment.Left);
            }
            else if (icdph is not null)
            {
                // With only an ICDPH, the ICOMissing text fills the left column so the ICDPH stays
                // on the right. With neither value, no ID line is printed.
                string l = Resources.ICOMissing;

                string r = String.Format(formatProvider, Resources.ICDPHColon, icdph);

                printingBuffer.AddText(l, r, TextFormats.None);
            }

            // In the wide layout, DIC and cash register code share one line whether or not an ICO
            // or ICDPH line came before.
            string dicText = String.Format(formatProvider, Resources.DICColon, identity.DIC);

            string orpText = String.Format(formatProvider, Resources.ORPColon, identityOrganizationUnit.CashRegisterCode);

            printingBuffer.AddText(dicText, orpText, TextFormats.None);
        }
        else
        {
            if (ico is not null)
            {
                printingBuffer.AddText($"{Resources.ICONewline}{ico}", TextFormats.None, TextAlignment.Left);
            }

            if (icdph is not null)
            {
                printingBuffer.AddText($"{Resources.ICDPHNewline}{icdph}", TextFormats.None, TextAlignment.Left);
            }

            printingBuffer.AddText($"{Resources.DICNewline}{identity.DIC}", TextFormats.None, TextAlignment.Left);

            printingBuffer.AddText($"{Resources.ORPNewline}{identityOrganizationUnit.CashRegisterCode}", TextFormats.None, TextAlignment.Left);
        }

        return printingBuffer;
    }
}
