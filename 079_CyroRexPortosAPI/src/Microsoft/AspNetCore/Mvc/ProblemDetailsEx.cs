/*
 * Extension methods attach an error code, a trace id or any named value to
 * ProblemDetails.Extensions and return the same object for chaining; others read the error code
 * back. The code is stored as its ToString text under errorCode and parsed back with
 * ErrorCode.TryParse. PortosValidationProblemDetails carries a flat array of member errors under
 * errors.
 */
using Microsoft.AspNetCore.Http;
using CyroRex.Portos.API;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace Microsoft.AspNetCore.Mvc;

public static class ProblemDetailsExtensions
{
    public static TProblemDetails WithExtension<TProblemDetails>(this TProblemDetails self, string name, [MaybeNull] object value) where TProblemDetails : ProblemDetails
    {
        // The indexer overwrites an existing key, so the last call for a name wins.
        self.Extensions[name] = value;
        return self;
    }

    public static TProblemDetails WithErrorCode<TProblemDetails>(this TProblemDetails self, ErrorCode errorCode) where TProblemDetails : ProblemDetails
    {
        self.Extensions["errorCode"] = errorCode.ToString();
        return self;
    }

    public static TProblemDetails WithTraceId<TProblemDetails>(this TProblemDetails self, string traceId) where TProblemDetails : ProblemDetails
    {
        self.Extensions["traceId"] = traceId;
        return self;
    }

    public static bool TryGetErrorCode(this ProblemDetails self, out ErrorCode errorCode)
    {
        errorCode = default;
        // Only a string value counts; any other stored type, or a missing key, yields false with
        // errorCode left at default.
        if (self.Extensions.TryGetValue("errorCode", out object value) && value is string errorCodeText)
            return ErrorCode.TryParse(errorCodeText, out errorCode);
        else
            return false;
    }

    public static ErrorCode? GetErrorCodeOrNull(this ProblemDetails self) => self.TryGetErrorCode(out ErrorCode errorCode) ? errorCode : null;

    public static bool HasErrorCode(this ProblemDetails self, ErrorCode expectedErrorCode) => self.TryGetErrorCode(out ErrorCode v) && v == expectedErrorCode;
}

public class PortosValidationProblemDetails : ValidationProblemDetails
{
    [JsonPropertyName("errors")]
    public PortosValidationProblemDetailsError[] Errors { get; } = {};

    public PortosValidationProblemDetails() { }

    public PortosValidationProblemDetails(PortosValidationProblemDetailsError[] errors) => Errors = errors ?? throw new ArgumentNullException(nameof(errors));
}

public class PortosValidationProblemDetailsError
{
    /// <summary>
    /// Empty member name and message with a null Code.
    /// </summary>
    public PortosValidationProblemDetailsError() : this(string.Empty, string.Empty) { }

    public PortosValidationProblemDetailsError(string memberName, string message, string code = null)
    {
        MemberName = memberName;
        Message = message;
        Code = code;
    }

    [Newtonsoft.Json.JsonProperty("memberName")]
    public string MemberName { get; set; }

    [Newtonsoft.Json.JsonProperty("message")]
    public string Message { get; set; }

    /// <summary>
    /// With Newtonsoft.Json, a null Code is left out of the output instead of being written as
    /// null.
    /// </summary>
    [Newtonsoft.Json.JsonProperty("code", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
    public string Code { get; set; }
}
