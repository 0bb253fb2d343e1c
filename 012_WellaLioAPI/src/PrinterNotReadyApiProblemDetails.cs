/*
 * Builds the 403 problem response for a printer that is not ready. The exception constructor
 * chains to the parameterless one, then copies the message and the printer name.
 */
using System;

namespace WellaLio.API;

internal sealed class PrinterNotReadyApiProblemDetails
: ApiProblemDetails
{
    public PrinterNotReadyApiProblemDetails()
    {
        Title  = "Tlačiareň nie je pripravená";
        Code   = ApiErrorCode.PrinterNotReady;
        Status = 403;
        Type   = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-503-printernotready";
    }

    public PrinterNotReadyApiProblemDetails(PrinterNotReadyException ex)
    : this()
    {
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        this.Detail          = ex.Message;
        // The printer name identifies which device was not ready.
        this.PrinterName = ex.PrinterName;
    }

    public string PrinterName { get; set; }
}
