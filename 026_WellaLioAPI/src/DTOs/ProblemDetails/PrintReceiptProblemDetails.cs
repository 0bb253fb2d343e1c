/*
 * Problem details for a receipt that failed to print: ApiErrorCode.PrintReceiptError and HTTP 500.
 * It also holds the printer name, the receipt id and the external request id copied from the
 * exception.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class PrintReceiptProblemDetails
        : ApiProblemDetails
    {
        public PrintReceiptProblemDetails()
        {
            Title = "Tlač dokladu zlyhala";
            Code = ApiErrorCode.PrintReceiptError;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-502-printreceiptererror";
        }

        public PrintReceiptProblemDetails(PrintReceiptException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            PrinterName = ex.PrinterName;
            // ReceiptId is wrapped with no null branch, unlike the optional id in
            // InvalidReceiptNumberProblemDetails.
            ReceiptId = new ReceiptIdDTO(ex.ReceiptId);
            RequestExternalId = ex.RequestExternalId;
        }

        public string PrinterName { get; set; } = null!;
        public ReceiptIdDTO ReceiptId { get; set; } = null!;
        public string RequestExternalId { get; set; } = null!;
    }
}
