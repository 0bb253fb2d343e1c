/*
 * Problem-details body for a receipt that was not found: the parameterless constructor sets the
 * title, ReceiptNotFound code, status 403 and documentation link, and the exception overload
 * rejects null and copies the message into Detail.
 */
using FluentValidation;
using Microsoft.AspNetCore.Http;
using WellaLio.API.Application;

namespace WellaLio.API.DTOs
{
    internal sealed class ReceiptNotFoundApiProblemDetails : ApiProblemDetails
    {
        public ReceiptNotFoundApiProblemDetails()
        {
            Title = "Doklad sa nenašiel";
            Code = ApiErrorCode.ReceiptNotFound;
            Status = StatusCodes.Status403Forbidden;
            Type = "https://docs.example/garlelia/webapi/apierrorcodes.html#-104-receiptnotfound";
        }

        public ReceiptNotFoundApiProblemDetails(ReceiptNotFoundException ex) : this()
        {
            if (ex is null)
            throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
