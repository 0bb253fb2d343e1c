/*
 * Contract for problem-details responses: standard fields plus an extensions dictionary, a trace
 * identifier and an optional ApiErrorCode.
 */
using System.Collections.Generic;

namespace WellaLio.API.DTOs;

public interface IApiProblemDetails
{
    string? Type { get; set; }

    string? Title { get; set; }

    int? Status { get; set; }

    string? Detail { get; set; }

    string? Instance { get; set; }

    IDictionary<string, object?> Extensions { get; }

    string? TraceId { get; set; }

    ApiErrorCode? Code { get; set; }
}
