using System;

using App.Text;
using EscPosRendering;
using WellaLio.Core.Data;

namespace App.Receipts.Printing;

/// <summary>
/// The document printer of one print job and the seller's identity block, as the text printers' IdentityPrinterBase
/// prints it, for the receipt documents written through an IDocumentPrinter.
/// </summary>
internal abstract class PrintDocumentBase<T> where T : IStreamWriter
{
    private readonly IDocumentPrinter<T> printer;

    protected PrintDocumentBase(IDocumentPrinter<T> printer)
    {
        this.printer = printer ?? throw new ArgumentNullException(StringTable.GetString4());
    }

    protected IDocumentPrinter<T> GetPrinter() => printer;

    protected void PrintIdentity(Identity identity)
    {
        if (identity == null)
        {
            throw new ArgumentNullException(StringTable.GetString51());
        }

        IDocumentPrinter<T> builder = GetPrinter();
        IFormatProvider provider = builder.FormatProvider;
        IdentityOrganizationUnit unit = identity.OrganizationUnit;

        if (!string.IsNullOrEmpty(unit.OrganizationUnitName))
        {
            builder.WriteWrapped(unit.OrganizationUnitName);
        }

        builder.WriteWrapped(identity.CorporateBodyFullName);

        string addressLine = identity.PhysicalAddress.ToString(IdentityPhysicalAddressStringOptions.HideDomesicCountry);
        builder.WriteWrapped(addressLine);

        // The unit address is printed only when its text differs from the seller's address line.
        IdentityPhysicalAddress unitAddress = unit.PhysicalAddress;
        if (unitAddress != null)
        {
            string unitAddressLine = unitAddress.ToString(IdentityPhysicalAddressStringOptions.HideCountry);
            if (unitAddressLine != addressLine)
            {
                builder.WriteWrapped(StringTable.GetString52() + unitAddressLine);
            }
        }
        else
        {
            builder.WriteText(StringTable.GetString53(), null, null);
        }

        // Both IDs share one justified line; ICDPH alone keeps its right-hand position.
        if (identity.ICO != null && identity.ICDPH != null)
        {
            string textICO = string.Format(provider, StringTable.GetString54(), identity.ICO);
            string textICDPH = string.Format(provider, StringTable.GetString55(), identity.ICDPH);
            builder.WriteColumns(textICO, textICDPH);
        }
        else if (identity.ICO != null)
        {
            builder.WriteLine(StringTable.GetString54(), identity.ICO);
        }
        else if (identity.ICDPH != null)
        {
            string textICDPH = string.Format(StringTable.GetString55(), identity.ICDPH);
            builder.WriteColumns(StringTable.GetString37(), textICDPH);
        }

        string textDIC = string.Format(provider, StringTable.GetString56(), identity.DIC);
        string textCRC = string.Format(provider, StringTable.GetString57(), unit.CashRegisterCode);
        builder.WriteColumns(textDIC, textCRC);
    }
}
