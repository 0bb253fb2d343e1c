/*
 * Builds the problem response for a printer failure. Unlike the other responses here, it uses
 * status 500, and it reports the exception message and the name of the printer involved.
 */
using System;

namespace WellaLio.API;

internal sealed class PrinterApiProblemDetails
: ApiProblemDetails
{
    public PrinterApiProblemDetails()
    {
        Title   = "Tlačiareň ohlásila chybu";
        Code    = ApiErrorCode.PrinterError;
        Status  = 500;
        Type    = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-500-printererror";
    }

    public PrinterApiProblemDetails(PrinterException ex)
    : this()
    {
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        this.Detail          = ex.Message;
        // The printer name lets the client tell which device failed.
        this.PrinterName = ex.PrinterName;
    }

    public string PrinterName { get; set; }
}
