/*
 * General QR payment problem details: ApiErrorCode.QrPaymentError and HTTP 500, with the
 * QrPaymentException message as Detail.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class QrPaymentProblemDetails
        : ApiProblemDetails
    {
        public QrPaymentProblemDetails()
        {
            Title = "Chyba QR platby";
            Code = ApiErrorCode.QrPaymentError;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-700-qrpaymenterror";
        }

        /// <summary>
        /// Null input is rejected with ArgumentNullException.
        /// </summary>
        public QrPaymentProblemDetails(QrPaymentException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
