/*
 * Wraps an HttpResponseMessage together with the JsonSerializer that reads its body. CreateAsync
 * checks the status: for a non-success code it reads the whole body as an ApiError and keeps the
 * resulting ApiResponseException in Error. The data accessors deserialize the body again on each
 * call. The Ensure methods throw the stored Error first, then fall back to the message's own
 * status check.
 */
using CyroRex.mPOS.ApiClient.Exceptions;
using CyroRex.mPOS.ApiClient.Extensions;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CyroRex.mPOS.ApiClient.Models {
	public class Response {
		internal Response(Response response) : this(response.ResponseMessage, response.JsonSerializer) {
			if (response == null) {
				throw new ArgumentNullException(nameof(response));
			}

			// The copy keeps the same message and serializer and carries over any error captured
			// by CreateAsync.
			if (!(response.Error is null)) {
				Error = response.Error;
			}
		}

		Response(HttpResponseMessage response, JsonSerializer jsonSerializer) {
			ResponseMessage = response ?? throw new ArgumentNullException(nameof(response));
			JsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
		}

		Response(HttpResponseMessage response, ApiResponseException error, JsonSerializer jsonSerializer) {
			Error = error ?? throw new ArgumentNullException(nameof(error));
			ResponseMessage = response ?? throw new ArgumentNullException(nameof(response));
			JsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
		}

		internal static async Task<Response> CreateAsync(HttpResponseMessage responseMessage, JsonSerializer jsonSerializer) {
			if (!responseMessage.IsSuccessStatusCode) {
				var error = DeserializeApiError(await responseMessage.Content.ReadAsStringAsync(), jsonSerializer);
				return new Response(responseMessage, error, jsonSerializer);
			} else {
				return new Response(responseMessage, jsonSerializer);
			}
		}

		private static ApiResponseException DeserializeApiError(string content, JsonSerializer jsonSerializer) {
			var apiError = jsonSerializer.Deserialize<ApiError>(content);
			return ApiResponseException.Create(apiError);
		}

		public ApiResponseException Error { get; }
		public HttpResponseMessage ResponseMessage { get; }
		protected JsonSerializer JsonSerializer { get; }

		public bool IsSuccessStatusCode { get => ResponseMessage.IsSuccessStatusCode; }

		public async Task<T> GetDataAsAsync<T>() {
			return (T)await GetDataAsync(typeof(T));
		}

		public async Task<T> EnsureSuccessDataAsAsync<T>() {
			return (T)await EnsureSuccessDataAsync(typeof(T));
		}

		/// <summary>
		/// This method is not async, so a failed check or missing content throws straight from this
		/// call instead of through the returned task.
		/// </summary>
		public Task<object> EnsureSuccessDataAsync(Type type) {
			EnsureSuccessResponse();
			return ResponseMessage
				.EnsureContent()
				.GetAsAsync(JsonSerializer, type);
		}

		/// <summary>
		/// There is no status check here, so this reads the body whether it holds data or an error
		/// payload.
		/// </summary>
		public Task<object> GetDataAsync(Type type) {
			return ResponseMessage
				.EnsureContent()
				.GetAsAsync(JsonSerializer, type);
		}

		public Response EnsureSuccessResponse() {
			if (!(Error is null)) {
				throw Error;
			}

			// Reached only when no Error is stored; EnsureSuccessStatusCode then throws
			// HttpRequestException for a code outside 200 to 299.
			EnsureSuccessStatusCode();
			return this;
		}

		public Response EnsureSuccessStatusCode() {
			ResponseMessage.EnsureSuccessStatusCode();
			return this;
		}
	}
}
