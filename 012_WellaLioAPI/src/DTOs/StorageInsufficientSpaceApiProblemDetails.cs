/*
 * Problem-details body for full storage: the parameterless constructor fixes the title,
 * StorageInsufficientSpace code, status 403 and documentation link. The overload taking
 * StorageInsufficientSpaceException rejects null and copies its message into Detail.
 */
using FluentValidation;
using Microsoft.AspNetCore.Http;
using WellaLio.API.Application;

namespace WellaLio.API.DTOs
{
    internal sealed class StorageInsufficientSpaceApiProblemDetails : ApiProblemDetails
    {
        public StorageInsufficientSpaceApiProblemDetails()
        {
            Title = "Úložisko je plné";
            Code = ApiErrorCode.StorageInsufficientSpace;
            Status = StatusCodes.Status403Forbidden;
            Type = "https://docs.example/garlelia/webapi/apierrorcodes.html#-401-storageinsufficientspace";
        }

        public StorageInsufficientSpaceApiProblemDetails(StorageInsufficientSpaceException ex) : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
