/*
 * Problem-details body for a DIČ mismatch in storage: the parameterless constructor fixes the
 * title, StorageDicMismatch code, status 403 and documentation link. The overload taking
 * DICMismatchStorageException rejects null and copies its message into Detail.
 */
using FluentValidation;
using Microsoft.AspNetCore.Http;
using WellaLio.API.Application;

namespace WellaLio.API.DTOs
{
    internal sealed class StorageDicMismatchApiProblemDetails : ApiProblemDetails
    {
        public StorageDicMismatchApiProblemDetails()
        {
            Title = "Nezhoda DIČ";
            Code = ApiErrorCode.StorageDicMismatch;
            Status = StatusCodes.Status403Forbidden;
            Type = "https://docs.example/garlelia/webapi/apierrorcodes.html#-402-storagedicmismatch";
        }

        public StorageDicMismatchApiProblemDetails(DICMismatchStorageException ex) : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
