/*
 * Problem details for a QR payment that could not be created:
 * ApiErrorCode.QrPaymentInitializationError and HTTP 500, with the exception message as the only
 * detail.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class QrPaymentInitializationProblemDetails
        : ApiProblemDetails
    {
        public QrPaymentInitializationProblemDetails()
        {
            Title = "Chyba vytvorenia QR platby";
            Code = ApiErrorCode.QrPaymentInitializationError;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-701-qrpaymentinitializationerror";
        }

        /// <summary>
        /// A null exception throws ArgumentNullException before its message is read.
        /// </summary>
        public QrPaymentInitializationProblemDetails(QrPaymentInitializationException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
