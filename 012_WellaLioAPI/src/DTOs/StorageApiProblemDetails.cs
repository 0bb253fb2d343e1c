/*
 * Problem-details body for a storage failure: the parameterless constructor sets the title,
 * StorageError code, status 500 and documentation link, and the exception overload rejects null
 * and copies the exception message into Detail.
 */
using FluentValidation;
using Microsoft.AspNetCore.Http;
using WellaLio.API.Application;

namespace WellaLio.API.DTOs
{
    internal sealed class StorageApiProblemDetails : ApiProblemDetails
    {
        public StorageApiProblemDetails()
        {
            Title = "Chyba pri práci s úložiskom";
            Code = ApiErrorCode.StorageError;
            Status = StatusCodes.Status500InternalServerError;
            Type = "https://docs.example/garlelia/webapi/apierrorcodes.html#-400-storageerror";
        }

        public StorageApiProblemDetails(StorageException ex) : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
        }
    }
}
