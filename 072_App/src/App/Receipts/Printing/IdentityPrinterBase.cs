/*
 * Base class for printers that write a seller identity block. It holds the text printer given at
 * construction and exposes it to subclasses through Printer. PrintIdentity writes the block in a
 * fixed order: unit name, company name, main address, unit address, ICO and ICDPH, then DIC with
 * the cash register code.
 */
using System;

using App.Text;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;

namespace App.Receipts.Printing
{
    internal abstract class IdentityPrinterBase
    {
        // Fields/constants
        private readonly ITextPrinter printer;

        // Constructors
        protected IdentityPrinterBase(ITextPrinter engine)
        {
            // A null engine throws here, so Printer is never null once the object exists.
            printer = engine ?? throw new ArgumentNullException(StringTable.GetString4());
        }

        // Properties
        protected ITextPrinter Printer => printer;

        // Methods
        protected void PrintIdentity(Identity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException(StringTable.GetString51());
            }
			
            ITextPrinter engine = Printer;
            IFormatProvider provider = engine.FormatProvider;
            IdentityOrganizationUnit unit = identity.OrganizationUnit;
            
            // A null or empty unit name is skipped, while the company name and main address lines
            // are written unconditionally.
            if (!string.IsNullOrEmpty(unit.OrganizationUnitName))
            {
                engine.WrapLines(unit.OrganizationUnitName);
            }
            
            engine.WrapLines(identity.CorporateBodyFullName);

            string addressLine = identity.PhysicalAddress.ToString(IdentityPhysicalAddressStringOptions.HideDomesicCountry);
            engine.WrapLines(addressLine);
            
            IdentityPhysicalAddress unitAddress = unit.PhysicalAddress;
            if (unitAddress != null)
            {
                string unitAddressLine = unitAddress.ToString(IdentityPhysicalAddressStringOptions.HideCountry);
                // The unit address is printed, with a string-table prefix, only when its
                // country-free text differs from the main address text; identical strings are not
                // repeated.
                if (unitAddressLine != addressLine)
                {
                    engine.WrapLines(StringTable.GetString52() + unitAddressLine);
                }
            }
            else
            {
                // With no unit address, a fixed string-table text is written in place of the
                // address line.
                engine.Write(StringTable.GetString53(), null, null);
            }

            // When both numbers exist they share one justified line, ICO on the left and ICDPH on
            // the right. With only ICDPH, a string-table text fills the left side so ICDPH still
            // sits on the right. With neither, no line is written.
            if (identity.ICO != null && identity.ICDPH != null)
            {
                string textICO = string.Format(provider, StringTable.GetString54(), identity.ICO);
                string textICDPH = string.Format(provider, StringTable.GetString55(), identity.ICDPH);
                engine.WriteJustified(textICO, textICDPH);
            }
            else if (identity.ICO != null)
            {
                engine.WriteLineFormat(StringTable.GetString54(), identity.ICO);
            }
            else if (identity.ICDPH != null)
            {
                string empty = StringTable.GetString37();
                string textICDPH = string.Format(StringTable.GetString55(), identity.ICDPH);
                engine.WriteJustified(empty, textICDPH);
            }

            // This last line is written in every case and pairs the DIC with the unit's cash
            // register code.
            string textDIC = string.Format(provider, StringTable.GetString56(), identity.DIC);
            string textCRC = string.Format(provider, StringTable.GetString57(), unit.CashRegisterCode);
            engine.WriteJustified(textDIC, textCRC);
        }
    }
}
