/*
 * Problem details for a printer that cannot be found: ApiErrorCode.PrinterNotFound and HTTP 403,
 * with the exception message and the printer name.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class PrinterNotFoundProblemDetails
        : ApiProblemDetails
    {
        public PrinterNotFoundProblemDetails()
        {
            Title = "Tlačiareň sa nenašla";
            Code = ApiErrorCode.PrinterNotFound;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-501-printernotfound";
        }

        public PrinterNotFoundProblemDetails(PrinterNotFoundException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            PrinterName = ex.PrinterName;
        }

        /// <summary>
        /// Null until set when created by the default constructor, despite its non-nullable type.
        /// </summary>
        public string PrinterName { get; set; } = null!;
    }
}
