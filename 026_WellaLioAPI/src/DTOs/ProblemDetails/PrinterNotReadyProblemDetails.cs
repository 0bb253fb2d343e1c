/*
 * Problem details for a printer that cannot print yet: ApiErrorCode.PrinterNotReady and HTTP 403,
 * with the exception message and the printer name.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class PrinterNotReadyProblemDetails
        : ApiProblemDetails
    {
        public PrinterNotReadyProblemDetails()
        {
            Title = "Tlačiareň nie je pripravená";
            Code = ApiErrorCode.PrinterNotReady;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-503-printernotready";
        }

        public PrinterNotReadyProblemDetails(PrinterNotReadyException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            // The printer name is copied as given, so clients can tell which device reported the
            // state.
            PrinterName = ex.PrinterName;
        }

        public string PrinterName { get; set; } = null!;
    }
}
