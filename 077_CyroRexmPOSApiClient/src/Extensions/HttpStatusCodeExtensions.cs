/*
 * Sorts HTTP status codes into their hundreds classes by casting the enum to its number and
 * testing inclusive ranges; IsError covers only the 4xx and 5xx classes.
 */
using System.Net;

namespace CyroRex.mPOS.ApiClient.Extensions {
	internal static class HttpStatusCodeExtensions {
		internal static bool IsInformational(this HttpStatusCode self) {
			ushort codeNumber = (ushort)self;
			return codeNumber >= 100 && codeNumber <= 199;
		}

		internal static bool IsSuccessful(this HttpStatusCode self) {
			ushort codeNumber = (ushort)self;
			return codeNumber >= 200 && codeNumber <= 299;
		}

		internal static bool IsRedirection(this HttpStatusCode self) {
			ushort codeNumber = (ushort)self;
			return codeNumber >= 300 && codeNumber <= 399;
		}

		internal static bool IsClientError(this HttpStatusCode self) {
			// For example 404 falls in 400 to 499, so this and IsError return true; a code outside
			// 100 to 599 makes every method here return false.
			ushort codeNumber = (ushort)self;
			return codeNumber >= 400 && codeNumber <= 499;
		}

		internal static bool IsServerError(this HttpStatusCode self) {
			ushort codeNumber = (ushort)self;
			return codeNumber >= 500 && codeNumber <= 599;
		}

		internal static bool IsError(this HttpStatusCode self) {
			return self.IsClientError() || self.IsServerError();
		}
	}
}
