/*
 * Carries the printer settings between the client and PrintersConfiguration, holding one child DTO
 * each for the POS, PDF and email printers plus the receipt barcode flag. Construction either
 * creates empty children, deep-clones another DTO's children, or maps each child from a
 * configuration. ToConfiguration validates, converts each child through its own conversion method
 * and uses a fresh default configuration for any child that is null.
 */
using System;
using WellaLio.Validation;
using Utilities;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientPrintersConfigurationDTO : ValidatableObject, IDeepCloneable<ClientPrintersConfigurationDTO>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ClientPrintersConfigurationDTO() : base(ClientPrintersConfigurationValidator.Instance)
        {
            // Starting with empty children keeps Pos, Pdf and Email non-null on a new DTO, so
            // callers can set nested fields directly.
            Pos = new ClientPrintersPosPrinterConfigurationDTO();
            Pdf = new ClientPrintersPdfPrinterConfigurationDTO();
            Email = new ClientPrintersEmailPrinterConfigurationDTO();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dto">The DTO object to make a copy of</param>
        /// <exception cref="ArgumentNullException">Thrown when DTO is <c>null</c>.</exception>
        public ClientPrintersConfigurationDTO(ClientPrintersConfigurationDTO dto) : base(dto)
        {
            // As in the other DTOs, dto reaches the base constructor before this null check.
            if (dto == null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            PrintReceiptIdBarcode = dto.PrintReceiptIdBarcode;
            // Each child is copied through its own DeepClone rather than by reference, and a null
            // child stays null.
            Pos = dto.Pos?.DeepClone();
            Pdf = dto.Pdf?.DeepClone();
            Email = dto.Email?.DeepClone();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configuration">The configuration object to be mapped into a DTO object</param>
        /// <exception cref="ArgumentNullException">Thrown when configuration is <c>null</c>.</exception>
        public ClientPrintersConfigurationDTO(PrintersConfiguration configuration) : this()
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            PrintReceiptIdBarcode = configuration.PrintReceiptIdBarcode;
            // These replace the empty children created by this(), and each child constructor
            // receives its part of configuration as it is.
            Pos = new ClientPrintersPosPrinterConfigurationDTO(configuration.Pos);
            Pdf = new ClientPrintersPdfPrinterConfigurationDTO(configuration.Pdf);
            Email = new ClientPrintersEmailPrinterConfigurationDTO(configuration.Email);
        }

        /// <inheritdoc cref="PrintersConfiguration.PrintReceiptIdBarcode" />
        public bool PrintReceiptIdBarcode { get; set; }

        /// <inheritdoc cref="PrintersConfiguration.Pos" />
        public ClientPrintersPosPrinterConfigurationDTO Pos { get; set; }

        /// <inheritdoc cref="PrintersConfiguration.Pdf" />
        public ClientPrintersPdfPrinterConfigurationDTO Pdf { get; set; }

        /// <inheritdoc cref="PrintersConfiguration.Email" />
        public ClientPrintersEmailPrinterConfigurationDTO Email { get; set; }

        /// <summary>
        /// originalConfiguration is null by default, and the ?. below then passes null on to the
        /// email conversion.
        /// </summary>
        internal PrintersConfiguration ToConfiguration(PrintersConfiguration originalConfiguration = null)
        {
            EnsureValidity();

            // The ?? fallbacks mean the result has all three printer sections even when a child
            // DTO or its conversion gives null. Only Email receives the matching part of
            // originalConfiguration. Pos and Pdf are built from the DTO alone.
            return new PrintersConfiguration
            {
                PrintReceiptIdBarcode = PrintReceiptIdBarcode,
                Pos = Pos?.ToPosPrinterConfiguration() ?? new PosPrinterConfiguration(),
                Pdf = Pdf?.ToPdfPrinterConfiguration() ?? new PdfPrinterConfiguration(),
                Email = Email?.ToConfiguration(originalConfiguration?.Email) ?? new EmailPrinterConfiguration(),
            };
        }

        public ClientPrintersConfigurationDTO DeepClone()
        {
            return new ClientPrintersConfigurationDTO(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
