/*
 * Problem details for a QR payment that does not exist. It uses
 * ApiErrorCode.QrPaymentNotFoundError with HTTP 404, whereas the receipt, identity and printer
 * not-found classes use 403.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class QrPaymentNotFoundProblemDetails
        : ApiProblemDetails
    {
        public QrPaymentNotFoundProblemDetails()
        {
            Title = "QR platba nebola nájdená";
            Code = ApiErrorCode.QrPaymentNotFoundError;
            Status = 404;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-702-qrpaymentnotfoundnerror";
        }

        /// <summary>
        /// Only the exception message is copied into Detail.
        /// </summary>
        public QrPaymentNotFoundProblemDetails(QrPaymentNotFoundException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
