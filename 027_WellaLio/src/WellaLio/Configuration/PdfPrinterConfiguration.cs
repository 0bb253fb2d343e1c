/*
 * Holds the PDF receipt output settings. BindTo writes them onto the printing layer's
 * PdfPrinterSettings, converting each enum and turning the output directory into an absolute path.
 * The enums used here are the WellaLio.Configuration types, not the printing ones brought in by
 * the using directive.
 */
using System;
using WellaLio.Helpers;
using WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    public sealed record PdfPrinterConfiguration
    {
        public const string DefaultOutputDirectory = "receipts";
        public const PdfPageSize DefaultPageSize = PdfPageSize.A5;
        public const PdfPageOrientation DefaultPageOrientation = PdfPageOrientation.Portrait;

        /// <summary>
        /// Null: receipts are kept.
        /// </summary>
        public static double? DefaultRetentionDays => null;

        private string outputDirectory;

        /// <summary>
        /// The initializer runs before either constructor body, so the copy constructor first sets
        /// A5 and then overwrites it with the source's size.
        /// </summary>
        public PdfPageSize PageSize { get; set; } = DefaultPageSize;

        public PdfPrinterConfiguration()
        {
            OutputDirectory = DefaultOutputDirectory;
        }

        public PdfPrinterConfiguration(PdfPrinterConfiguration configuration)
        {
            if (configuration is null)
                throw new ArgumentNullException(nameof(configuration));

            PageSize = configuration.PageSize;
            PageOrientation = configuration.PageOrientation;
            OutputDirectory = configuration.OutputDirectory;
            RetentionDays = configuration.RetentionDays;
        }

        /// <summary>
        /// Has no initializer and no constructor assignment, so a new instance holds the enum's
        /// zero value.
        /// </summary>
        public PdfPageOrientation PageOrientation { get; set; }

        /// <summary>
        /// How many days the receipt files are kept; null keeps them.
        /// </summary>
        public double? RetentionDays { get; set; }

        public string OutputDirectory
        {
            get => outputDirectory;
            set
            {
                // Null, empty and whitespace-only values throw, so BindTo always hands the
                // resolver a non-blank directory.
                if (string.IsNullOrWhiteSpace(value))
                    throw new ArgumentException("Hodnota nesmie byť prázdna", nameof(value));

                outputDirectory = value;
            }
        }

        internal void BindTo(PdfPrinterSettings settings)
        {
            if (settings is null)
                throw new ArgumentNullException(nameof(settings));

            settings.PageOrientation = PageOrientation.ToPrintingPdfPageOrientation();
            settings.PageSize = PageSize.ToPrintingPdfPageSize();
            // A rooted path passes through unchanged; a relative one, including the default, ends
            // up under GarleliaPathResolver.AppDataDirectoryPath.
            settings.OutputDirectory = GarleliaPathResolver.ResolveAbsoluteDirectoryPath(OutputDirectory);
        }
    }
}
