/*
 * General printer problem details: ApiErrorCode.PrinterError and HTTP 500, with the
 * PrinterException message and printer name.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class PrinterProblemDetails
        : ApiProblemDetails
    {
        public PrinterProblemDetails()
        {
            Title = "Tlačiareň ohlásila chybu";
            Code = ApiErrorCode.PrinterError;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-500-printererror";
        }

        /// <summary>
        /// Takes the general PrinterException, while the not-found and not-ready cases use their
        /// own classes with HTTP 403.
        /// </summary>
        public PrinterProblemDetails(PrinterException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            PrinterName = ex.PrinterName;
        }

        public string PrinterName { get; set; } = null!;
    }
}
