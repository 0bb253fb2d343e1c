/*
 * Variant raised for validation failures, created when the problem details carry the
 * validation-failed code; it keeps the validation-specific problem details.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using CyroRex.Portos.ApiClient.Exceptions;
using System.ComponentModel.DataAnnotations;
namespace CyroRex.Portos.ApiClient.Exceptions {
  public class ApiValidationResponseException : ApiResponseException {
    public ApiValidationResponseException(string message, PortosValidationProblemDetails problemDetails, HttpResponseMessage httpResponseMessage) : base(message, problemDetails, httpResponseMessage) {
      // Stored again because the hiding property has its own backing field; the base constructor
      // has already rejected null.
      ProblemDetails = problemDetails ?? throw new ArgumentNullException(nameof(problemDetails));
    }

    /// <summary>
    /// Hides the base property with the narrower type; code holding the base type sees the same
    /// object through ApiResponseException.ProblemDetails.
    /// </summary>
    public new PortosValidationProblemDetails ProblemDetails { get; }
  }
}
