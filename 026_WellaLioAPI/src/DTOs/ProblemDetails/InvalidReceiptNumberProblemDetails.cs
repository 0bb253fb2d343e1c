/*
 * Problem details for an invalid receipt number: ApiErrorCode.InvalidReceiptNumber with HTTP 403,
 * plus the exception message and, when present, the receipt id.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class InvalidReceiptNumberProblemDetails
        : ApiProblemDetails
    {
        public InvalidReceiptNumberProblemDetails()
        {
            Title = "Neplatné čislo dokladu";
            Code = ApiErrorCode.InvalidReceiptNumber;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-103-invalidreceiptnumber";
        }

        public InvalidReceiptNumberProblemDetails(InvalidReceiptNumberException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            // A null receipt id leaves Id null rather than passing null to the ReceiptIdDTO
            // constructor.
            Id = ex.ReceiptId != null
                ? new ReceiptIdDTO(ex.ReceiptId)
                : null;
        }

        public ReceiptIdDTO? Id { get; set; }
    }
}
