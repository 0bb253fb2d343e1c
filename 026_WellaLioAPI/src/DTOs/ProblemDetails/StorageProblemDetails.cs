/*
 * General storage problem details: ApiErrorCode.StorageError and HTTP 500, with the
 * StorageException message as Detail.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class StorageProblemDetails
        : ApiProblemDetails
    {
        public StorageProblemDetails()
        {
            Title = "Chyba pri práci s úložiskom";
            Code = ApiErrorCode.StorageError;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-400-storageerror";
        }

        /// <summary>
        /// Takes the general StorageException type, while the more specific storage errors have
        /// their own classes and codes.
        /// </summary>
        public StorageProblemDetails(StorageException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
