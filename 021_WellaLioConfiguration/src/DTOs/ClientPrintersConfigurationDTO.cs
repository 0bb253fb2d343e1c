/*
 * Carries the client-facing printer settings between a PrintersConfiguration and this object. The
 * constructor copies the configuration into this object and its POS, PDF and email child objects.
 * BindTo checks validity and then writes the values back, handing each child section to that
 * child's own BindTo. Null fields and null sections are skipped, so binding acts as a partial
 * update.
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientPrintersConfigurationDTO : ValidatableObject
    {
        public ClientPrintersConfigurationDTO()
            : base(ClientPrintersConfigurationDTOValidator.Instance)
        {
        }

        public ClientPrintersConfigurationDTO(PrintersConfiguration configuration)
            : this()
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            PrintReceiptIdBarcode = configuration.PrintReceiptIdBarcode;
            // Each of these three child constructors throws ArgumentNullException if its source
            // section is null.
            Pos = new ClientPrintersPosPrinterConfigurationDTO(configuration.Pos);
            Pdf = new ClientPrintersPdfPrinterConfigurationDTO(configuration.Pdf);
            Email = new ClientPrintersEmailPrinterConfigurationDTO(configuration.Email);
        }

        public bool? PrintReceiptIdBarcode { get; set; }
        public ClientPrintersPosPrinterConfigurationDTO Pos { get; set; }
        public ClientPrintersPdfPrinterConfigurationDTO Pdf { get; set; }
        public ClientPrintersEmailPrinterConfigurationDTO Email { get; set; }

        internal void BindTo(PrintersConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            EnsureValidity();

            if (PrintReceiptIdBarcode.HasValue)
                configuration.PrintReceiptIdBarcode = PrintReceiptIdBarcode.Value;

            // A null child section leaves that part of the configuration as it was. A non-null
            // child throws if the matching configuration section is null.
            Pos?.BindTo(configuration.Pos);
            Pdf?.BindTo(configuration.Pdf);
            Email?.BindTo(configuration.Email);
        }
    }
}
