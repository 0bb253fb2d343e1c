/*
 * Exception for a failed API call that keeps the parsed problem details and the raw HTTP response;
 * both are required and null throws ArgumentNullException. Callers read the error code from the
 * problem details.
 */
using CyroRex.Portos.ApiClient.Exceptions;
using System.Net.Http;
using System;
using Microsoft.AspNetCore.Mvc;
using CyroRex.Portos.API;
namespace CyroRex.Portos.ApiClient.Exceptions {
  public class ApiResponseException : ApiException {

    public ApiResponseException(string message, ProblemDetails problemDetails, HttpResponseMessage httpResponseMessage) : base(message) {
      ProblemDetails = problemDetails ?? throw new ArgumentNullException(nameof(problemDetails));
      HttpResponseMessage = httpResponseMessage ?? throw new ArgumentNullException(nameof(httpResponseMessage));
    }

    public ProblemDetails ProblemDetails { get; }
    public HttpResponseMessage HttpResponseMessage { get; }
    /// <summary>
    /// Computed from ProblemDetails on every read rather than stored, so it always matches the
    /// current details object.
    /// </summary>
    public ErrorCode? Code => ProblemDetails.GetErrorCodeOrNull();
    public bool HasCode(ErrorCode errorCode) => ProblemDetails.HasErrorCode(errorCode);
  }
}
