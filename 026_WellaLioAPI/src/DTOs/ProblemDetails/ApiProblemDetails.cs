/*
 * Problem-details response with an optional error code, written by its own JSON converter, and a
 * trace id; every constructor funnels into the two-argument one, which hands the status to the
 * base.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using WellaLio.API.Serialization.Converters;
using WellaLio.Validation;
using CyroRex.RFC7807;
using ValidationException = FluentValidation.ValidationException;

namespace WellaLio.API.DTOs.ProblemDetails;

public class ApiProblemDetails : StatusCodeProblemDetails, IApiProblemDetails
{
    /// <summary>
    /// The cast picks the int? overload; a bare null would be ambiguous with the ApiErrorCode? one.
    /// </summary>
    public ApiProblemDetails() : this((int?)null)
    {
    }

    public ApiProblemDetails(int? statusCode) : this(null, statusCode)
    {
    }

    public ApiProblemDetails(ApiErrorCode? code) : this(code, null)
    {
    }

    public ApiProblemDetails(ApiErrorCode? code, int? statusCode) : base(statusCode)
    {
        Code = code;
    }

    [JsonConverter(typeof(ApiErrorCodesJsonConverter))]
    public ApiErrorCode? Code { get; set; }

    public string? TraceId { get; set; }
}
