/*
 * Problem details for an operation refused in the wrong environment: a fixed title,
 * ApiErrorCode.InvalidGarleLiaEnvironment, HTTP 403 and a documentation type. When it is built
 * from the exception, it also holds the exception message and both environments.
 */
using System;

namespace WellaLio.API.DTOs.ProblemDetails
{
    public sealed class GarleLiaEnvironmentMismatchProblemDetails
        : ApiProblemDetails
    {
        public GarleLiaEnvironmentMismatchProblemDetails()
        {
            Title = "Nesprávne e-Kasa prostredie";
            Code = ApiErrorCode.InvalidGarleLiaEnvironment;
            Status = 403;
            Type = $"https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#-105-invalidekasaenvironment";
        }

        public GarleLiaEnvironmentMismatchProblemDetails(GarleLiaEnvironmentMismatchException ex)
            : this()
        {
            if (ex is null)
                throw new ArgumentNullException(nameof(ex));

            Detail = ex.Message;
            // Required and actual environment are copied side by side so a client can compare
            // them. Both stay null when only the default constructor runs.
            RequiredEnvironment = ex.RequiredEnvironment;
            ActualEnvironment = ex.ActualEnvironment;
        }

        /// <summary>
        /// Settable, so the exception constructor fills these and deserialization restores them.
        /// </summary>
        public GarleLiaEnvironment? RequiredEnvironment { get; set; }
        public GarleLiaEnvironment? ActualEnvironment { get; set; }
    }
}
