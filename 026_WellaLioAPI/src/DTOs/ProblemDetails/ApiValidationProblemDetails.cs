/*
 * Builds a 400 validation-error response from either a ready error dictionary or one of three
 * validation exception types. Each exception constructor turns the exception into a
 * property-name-to-messages dictionary through its matching GetErrors overload and chains to the
 * dictionary constructor, which sets the fixed title, code, status and type and copies the entries
 * into Errors.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using WellaLio.API.Serialization.Converters;
using WellaLio.Validation;
using CyroRex.RFC7807;
using ValidationException = FluentValidation.ValidationException;

namespace WellaLio.API.DTOs.ProblemDetails;

public sealed class ApiValidationProblemDetails : ValidationProblemDetails, IApiProblemDetails
{
    public ApiValidationProblemDetails() : this(ImmutableDictionary<string, string[]>.Empty)
    {
    }

    /// <summary>
    /// propertyName is always forwarded explicitly, so the empty-string default on GetErrors never
    /// applies from here; an omitted name arrives as null.
    /// </summary>
    public ApiValidationProblemDetails(WellaLio.Validation.ValidationException ex, string? propertyName = null)
        : this(GetErrors(ex, propertyName))
    {
    }

    public ApiValidationProblemDetails(ValidationException ex, string? propertyName = null)
        : this(GetErrors(ex, propertyName))
    {
    }

    public ApiValidationProblemDetails(System.ComponentModel.DataAnnotations.ValidationException ex, string? propertyName = null)
        : this(GetErrors(ex, propertyName))
    {
    }

    public ApiValidationProblemDetails(IDictionary<string, string[]> errors)
    {
        Title = "Validácia zlyhala";
        Code = ApiErrorCode.ValidationError;
        Status = 400; // Bad request
        Type = "https://garlelia.cyrorex.sk/docs/webapi/apierrorcodes.html#900-validationerror";

        // Copies each entry into the base's Errors; an empty input, as from the parameterless
        // constructor, leaves Errors empty.
        foreach (var item in errors)
        {
            Errors.Add(item.Key, item.Value);
        }
    }

    public string? TraceId { get; set; }

    [JsonConverter(typeof(ApiErrorCodesJsonConverter))]
    public ApiErrorCode? Code { get; set; }

    private static IDictionary<string, string[]> GetErrors(WellaLio.Validation.ValidationException exception, string? propertyName = "")
        => exception.ToDictionary(propertyName);

    private static IDictionary<string, string[]> GetErrors(ValidationException exception, string? propertyName = "")
        => exception.ToDictionary(propertyName);

    private static IDictionary<string, string[]> GetErrors(System.ComponentModel.DataAnnotations.ValidationException exception, string? propertyName = "")
        => exception.ToDictionary(propertyName);

}
