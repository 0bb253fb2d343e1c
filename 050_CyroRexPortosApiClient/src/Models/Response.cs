/*
 * Wraps an HttpResponseMessage with the serializer needed to read its body. CreateAsync builds
 * instances: on a non-success status it parses the body as problem details and stores an
 * ApiResponseException, or an ApiValidationResponseException when the validation-failed code is
 * present, without throwing. Callers then either read data whatever the status, or use the Ensure
 * methods, which throw the stored error first. Response<TData> copies an existing Response,
 * including its error, to add typed reads.
 */
using System.Threading.Tasks;
using CyroRex.Portos.ApiClient.Extensions;
using System;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.API;
using CyroRex.Portos.ApiClient;
using System.Net.Http;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Mvc;
namespace CyroRex.Portos.ApiClient.Models {
  public sealed class Response<TData> : Response {
    public Response(Response response) : base(response) {
    }

    /// <summary>
    /// Throws the stored error, or HttpRequestException for a non-success status, before reading
    /// the body as TData.
    /// </summary>
    public async Task<TData> EnsureResponseDataAsync() {
      return (TData) await EnsureSuccessDataAsync(typeof(TData));
    }

    /// <summary>
    /// Valid only on a failed response; the body is deserialized as TError instead of the success
    /// type.
    /// </summary>
    public async Task<TError> EnsureErrorDataAsync<TError>() {
      if (IsSuccessStatusCode) {
        throw new InvalidOperationException("Response is in success state.");
      }

      return (TError) await GetDataAsync(typeof(TError));
    }
  }

  public class Response {
    /// <summary>
    /// Copies the message, serializer and stored error, so a typed wrapper throws the same error as
    /// the response it came from.
    /// </summary>
    internal Response(Response response) : this(response.ResponseMessage, response.JsonSerializer) {
      if (response == null) {
        throw new ArgumentNullException(nameof(response));
      }

      Error = response.Error;
    }

    internal Response(
      HttpResponseMessage response,
      JsonSerializer jsonSerializer) {
      ResponseMessage = response ?? throw new ArgumentNullException(nameof(response));
      JsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
    }

    internal Response(
      HttpResponseMessage response,
      ApiResponseException error,
      JsonSerializer jsonSerializer) {
      Error = error ?? throw new ArgumentNullException(nameof(error));
      ResponseMessage = response ?? throw new ArgumentNullException(nameof(response));
      JsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
    }

    /// <summary>
    /// The body is read here only on failure; a successful body stays unread for the later typed
    /// reads.
    /// </summary>
    internal static async Task<Response> CreateAsync(HttpResponseMessage httpResponseMessage, JsonSerializer jsonSerializer) {
      Response response;
      if (!httpResponseMessage.IsSuccessStatusCode) {
        var responseContent = await httpResponseMessage.Content
          .ReadAsStringAsync()
          .ConfigureAwait(false);

        // An empty body deserializes to null, and the fallback to an empty ProblemDetails still
        // yields a message and an exception. A body that is not valid JSON makes Deserialize
        // throw.
        var problem = jsonSerializer.Deserialize<ProblemDetails>(responseContent) ?? new ProblemDetails();

        // The problem's Title becomes the exception message; the generic text is used only when
        // Title is null.
        var message = problem.Title ?? "An error has occured during request execution.";

        ApiResponseException exception;
        // When the code reports a validation failure, the same body string is parsed again as the
        // validation-specific type.
        if (problem.HasErrorCode(ErrorCode.ValidationFailed)) {
          var validationProblem = jsonSerializer.Deserialize<PortosValidationProblemDetails>(responseContent);
          exception = new ApiValidationResponseException(message, validationProblem, httpResponseMessage);
        }
        else {
          exception = new ApiResponseException(message, problem, httpResponseMessage);
        }

        // The error is stored, not thrown; callers see it through Error or through the Ensure
        // methods.
        response = new Response(httpResponseMessage, exception, jsonSerializer);
      }
      else {
        response = new Response(httpResponseMessage, jsonSerializer);
      }

      return response;
    }
    public ApiResponseException Error { get; }
    public HttpResponseMessage ResponseMessage { get; }
    protected JsonSerializer JsonSerializer { get; }
    public bool IsSuccessStatusCode => ResponseMessage.IsSuccessStatusCode;


    /// <summary>
    /// Reads the body whatever the status, which allows an error payload to be inspected.
    /// </summary>
    public async Task<T> GetDataAsAsync<T>() {
      return (T) await GetDataAsync(typeof(T)).ConfigureAwait(false);
    }
    public async Task<T> EnsureSuccessDataAsAsync<T>() {
      return (T) await EnsureSuccessDataAsync(typeof(T)).ConfigureAwait(false);
    }
    /// <summary>
    /// Not async, so a failing check throws at call time rather than inside the returned task.
    /// </summary>
    public Task<object> EnsureSuccessDataAsync(Type type) {
      EnsureSuccessResponse();

      return ResponseMessage.EnsureContent().GetAsAsync(type, JsonSerializer);
    }
    public Task<object> GetDataAsync(Type type) {
      return ResponseMessage.EnsureContent().GetAsAsync(type, JsonSerializer);
    }
    /// <summary>
    /// The stored ApiResponseException takes priority; EnsureSuccessStatusCode is reached only when
    /// no error was stored.
    /// </summary>
    public Response EnsureSuccessResponse() {
      if (Error != null) {
        throw Error;
      }

      return EnsureSuccessStatusCode();
    }
    public Response EnsureSuccessStatusCode() {
      // HttpResponseMessage.EnsureSuccessStatusCode throws HttpRequestException for any non-2xx
      // status.
      ResponseMessage.EnsureSuccessStatusCode();
      return this;
    }
  }
}
