/*
 * Provides shared 500 error examples in two shapes: ApiProblemDetails with a TraceId, and plain
 * ASP.NET Core ProblemDetails without one. Each shape is exposed through its own explicit
 * IExamplesProvider implementation.
 */
using System.Net.Mime;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WellaLio.API.DTOs.ProblemDetails;
using Swashbuckle.AspNetCore.Filters;

namespace WellaLio.API.Controllers.Examples;

internal sealed class Examples : IExamplesProvider<ApiProblemDetails>, IExamplesProvider<ProblemDetails>
{
    #region == GetProblemDetailsExExample ==

    [PublicAPI]
    public ApiProblemDetails GetProblemDetailsExExample()
    {
        return new ApiProblemDetails
        {
            TraceId = "0HLLNCVD3CIK1:00000001",
            Title = "Internal server error",
            Status = StatusCodes.Status500InternalServerError,
            Detail = "Specified method is not supported.",
            Instance = "/api/v1/certificates"
        };
    }

    #endregion

    #region == GetProblemDetailsExample ==
    [PublicAPI]
    public ProblemDetails GetProblemDetailsExample()
    {
        // Uses the same Title, Status, Detail and Instance as the ApiProblemDetails sample, minus
        // TraceId, which ProblemDetails does not declare as a property.
        return new ProblemDetails
        {
            Title = "Internal server error",
            Status = StatusCodes.Status500InternalServerError,
            Detail = "Specified method is not supported.",
            Instance = "/api/v1/certificates"
        };
    }

    #endregion


    /// <summary>
    /// Explicit implementations are required because both interfaces declare a parameterless
    /// GetExamples that differs only by return type; each one delegates to its named method.
    /// </summary>
    ApiProblemDetails IExamplesProvider<ApiProblemDetails>.GetExamples()
        => GetProblemDetailsExExample();

    ProblemDetails IExamplesProvider<ProblemDetails>.GetExamples()
        => GetProblemDetailsExample();
}
