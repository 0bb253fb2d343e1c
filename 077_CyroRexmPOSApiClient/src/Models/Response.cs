/*
 * Typed view over a Response: EnsureResponseDataAsync reads TData only after the success checks
 * pass, while EnsureErrorDataAsync requires a non-success status and reads the body as TError.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CyroRex.mPOS.ApiClient.Models {
	public sealed class Response<TData> : Response {
		public Response(Response response) : base(response) {
		}

		public async Task<TData> EnsureResponseDataAsync() {
			return (TData)await EnsureSuccessDataAsync(typeof(TData));
		}

		public async Task<TError> EnsureErrorDataAsync<TError>() {
			if (IsSuccessStatusCode) {
				throw new InvalidOperationException("Response is in success state.");
			}

			return (TError)await GetDataAsync(typeof(TError));
		}
	}
}
