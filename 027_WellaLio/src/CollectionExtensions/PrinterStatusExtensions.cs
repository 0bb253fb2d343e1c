/*
 * Turns a printer response into a status: a ready response becomes Ready and anything else becomes
 * Error. The info form adds no paper status.
 */
using System;

using ChduLite.Initialization;

using Messages;

using WellaLio;
using WellaLio.Core.Data;

namespace CollectionExtensions
{
    internal static class PrinterStatusExtensions
    {
        public static PrinterStatusInfo ToPrinterStatusInfo(this PrinterResponse response)
        {
            if (response == null)
                throw new ArgumentNullException(Strings.Y());

            // Paper status is left null because only the ready flag of the response is read here.
            return new PrinterStatusInfo(ToPrinterStatus(response), default(PrinterPaperStatus?));
        }

        public static PrinterStatus ToPrinterStatus(this PrinterResponse response)
        {
            if (response == null)
                throw new ArgumentNullException(Strings.Y());

            if (!response.IsPrinterReady)
                return PrinterStatus.Error;

            return PrinterStatus.Ready;
        }
    }
}
