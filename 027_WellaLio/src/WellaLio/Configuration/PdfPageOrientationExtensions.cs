/*
 * Converts the configuration's page orientation to the printing layer's enum of the same name; any
 * other value throws InvalidEnumArgumentException.
 */
using System.ComponentModel;
using WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    internal static class PdfPageOrientationExtensions
    {
        /// <summary>
        /// The return type is fully qualified because the unqualified name resolves to the
        /// WellaLio.Configuration enum, which is the parameter's type.
        /// </summary>
        public static WellaLio.Infrastructure.Printing.Configuration.PdfPageOrientation ToPrintingPdfPageOrientation(this PdfPageOrientation pageOrientation)
        {
            switch (pageOrientation)
            {
                case PdfPageOrientation.Portrait:
                    return Infrastructure.Printing.Configuration.PdfPageOrientation.Portrait;

                case PdfPageOrientation.Landscape:
                    return Infrastructure.Printing.Configuration.PdfPageOrientation.Landscape;

                default:
                    throw new InvalidEnumArgumentException();
            }
        }
    }
}
