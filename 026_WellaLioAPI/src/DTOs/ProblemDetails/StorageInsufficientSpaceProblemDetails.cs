/*
 * Problem details for a full storage: ApiErrorCode.StorageInsufficientSpace and HTTP 403, with the
 * exception message as Detail.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class StorageInsufficientSpaceProblemDetails
        : ApiProblemDetails
    {
        public StorageInsufficientSpaceProblemDetails()
        {
            Title = "Úložisko je plné";
            Code = ApiErrorCode.StorageInsufficientSpace;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-401-storageinsufficientspace";
        }

        /// <summary>
        /// Chains to the default constructor, so the title, code, status and type are in place
        /// before Detail is set.
        /// </summary>
        public StorageInsufficientSpaceProblemDetails(StorageInsufficientSpaceException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
