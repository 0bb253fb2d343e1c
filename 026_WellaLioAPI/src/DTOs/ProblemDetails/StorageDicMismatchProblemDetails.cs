/*
 * Problem details for a tax identifier that differs between storage and receipt:
 * ApiErrorCode.StorageDICMismatch and HTTP 403.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class StorageDicMismatchProblemDetails
        : ApiProblemDetails
    {
        public StorageDicMismatchProblemDetails()
        {
            Title = "Nezhoda DIČ";
            Code = ApiErrorCode.StorageDICMismatch;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-402-storagedicmismatch";
        }

        /// <summary>
        /// Neither identifier is copied into the response, so only the message describes the
        /// mismatch.
        /// </summary>
        public StorageDicMismatchProblemDetails(DICMismatchStorageException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
