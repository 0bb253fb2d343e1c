/*
 * Carries the PDF printer settings. The constructor copies page orientation, page size, output
 * directory and retention days from a PdfPrinterConfiguration. BindTo writes them back after a
 * validity check, skipping the page fields and the directory when they are null.
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientPrintersPdfPrinterConfigurationDTO : ValidatableObject
    {
        public ClientPrintersPdfPrinterConfigurationDTO()
            : base(ClientPrintersPdfPrinterConfigurationDTOValidator.Instance)
        {
        }

        public ClientPrintersPdfPrinterConfigurationDTO(PdfPrinterConfiguration configuration)
            : this()
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            PageOrientation = configuration.PageOrientation;
            PageSize = configuration.PageSize;
            OutputDirectory = configuration.OutputDirectory;
            RetentionDays = configuration.RetentionDays;
        }

        public PdfPageOrientation? PageOrientation { get; set; }
        public PdfPageSize? PageSize { get; set; }

        public string OutputDirectory { get; set; }

        /// <summary>
        /// Fractional days are allowed, but a value must be greater than 0 when set. For example,
        /// 0.5 passes and 0 fails.
        /// </summary>
        public double? RetentionDays { get; set; }

        internal void BindTo(PdfPrinterConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));

            EnsureValidity();

            if (PageOrientation.HasValue)
                configuration.PageOrientation = PageOrientation.Value;

            if (PageSize.HasValue)
                configuration.PageSize = PageSize.Value;

            if (OutputDirectory != null)
                configuration.OutputDirectory = OutputDirectory;

            // Unlike the other fields, retention is assigned even when null. A DTO without
            // RetentionDays therefore sets the configuration's retention to null.
            configuration.RetentionDays = RetentionDays;
        }
    }
}
