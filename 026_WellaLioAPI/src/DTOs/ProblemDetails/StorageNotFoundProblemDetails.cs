/*
 * Problem details for a storage that has not been configured: ApiErrorCode.StorageNotFound and
 * HTTP 500, with the exception message.
 */
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class StorageNotFoundProblemDetails
        : ApiProblemDetails
    {
        public StorageNotFoundProblemDetails()
        {
            Title = "Úložisko sa nenašlo";
            Code = ApiErrorCode.StorageNotFound;
            Status = 500;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-404-storagenotfound";
        }

        public StorageNotFoundProblemDetails(StorageNotFoundException ex)
            : this()
        {
            // Guard.IsNotNull throws ArgumentNullException on null input.
            Guard.IsNotNull(ex);

            Detail = ex.Message;
        }
    }
}
