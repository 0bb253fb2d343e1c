/*
 * Builds the 403 problem response for a printer that was not found. The fixed fields come from the
 * chained constructor, and the exception supplies the message and the missing printer's name.
 */
using System;

namespace WellaLio.API;

internal sealed class PrinterNotFoundApiProblemDetails
: ApiProblemDetails
{
    public PrinterNotFoundApiProblemDetails()
    {
        Title  = "Tlačiareň sa nenašla";
        Code   = ApiErrorCode.PrinterNotFound;
        Status = 403;
        Type   = "https://docs.vendor.example/docs/webapi/apierrorcodes.html#-501-printernotfound";
    }

    public PrinterNotFoundApiProblemDetails(PrinterNotFoundException ex)
    : this()
    {
        if (ex is null)
            throw new ArgumentNullException(nameof(ex));

        this.Detail          = ex.Message;
        // The name reported is the one carried by the exception.
        this.PrinterName = ex.PrinterName;
    }

    public string PrinterName { get; set; }
}
