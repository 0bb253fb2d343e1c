/*
 * Problem details refusing a storage in the wrong environment:
 * ApiErrorCode.StorageForbiddenGarleLiaEnvironment and HTTP 403, with the exception message and
 * environment.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class StorageForbiddenGarleLiaEnvironmentProblemDetails
        : ApiProblemDetails
    {
        public StorageForbiddenGarleLiaEnvironmentProblemDetails()
        {
            Title = "Nesprávne e-Kasa prostredie úložiska";
            Code = ApiErrorCode.StorageForbiddenGarleLiaEnvironment;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-406-storageforbiddenekasaenvironment";
        }

        public StorageForbiddenGarleLiaEnvironmentProblemDetails(StorageForbiddenGarleLiaEnvironmentException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            Environment = ex.Environment;
        }

        /// <summary>
        /// Get-only and nullable; it is null when only the default constructor runs.
        /// </summary>
        public GarleLiaEnvironment? Environment { get; }
    }
}
