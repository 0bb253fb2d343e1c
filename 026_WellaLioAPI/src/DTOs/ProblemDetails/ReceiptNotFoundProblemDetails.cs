/*
 * Problem details for a receipt that has not been registered: ApiErrorCode.ReceiptNotFound and
 * HTTP 403, with the exception message as Detail and no receipt identifier attached.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class ReceiptNotFoundProblemDetails
        : ApiProblemDetails
    {
        public ReceiptNotFoundProblemDetails()
        {
            Title = "Doklad sa nenašiel";
            Code = ApiErrorCode.ReceiptNotFound;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-104-receiptnotfound";
        }

        public ReceiptNotFoundProblemDetails(ReceiptNotFoundException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
