/*
 * Converts the configuration's A4 or A5 page size to the printing layer's enum; any other value
 * throws InvalidEnumArgumentException.
 */
using System.ComponentModel;
using WellaLio.Infrastructure.Printing.Configuration;

namespace WellaLio.Configuration
{
    internal static class PdfPageSizeExtensions
    {
        /// <summary>
        /// Here the unqualified PdfPageSize is the WellaLio.Configuration enum, so the printing
        /// type has to be spelled out in full.
        /// </summary>
        public static WellaLio.Infrastructure.Printing.Configuration.PdfPageSize ToPrintingPdfPageSize(this PdfPageSize pageSize)
        {
            switch (pageSize)
            {
                case PdfPageSize.A4:
                    return Infrastructure.Printing.Configuration.PdfPageSize.A4;

                case PdfPageSize.A5:
                    return Infrastructure.Printing.Configuration.PdfPageSize.A5;

                default:
                    throw new InvalidEnumArgumentException();
            }
        }
    }
}
