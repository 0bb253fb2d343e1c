/*
 * Returns a response's body, failing with ArgumentNullException for a null response and
 * InvalidOperationException when Content is null.
 */
using System;
using System.Net.Http;

namespace CyroRex.mPOS.ApiClient.Extensions {
	internal static class HttpResponseMessageExtensions {
		public static HttpContent EnsureContent(this HttpResponseMessage self) {
			if (self == null) {
				throw new ArgumentNullException(nameof(self));
			}

			var content = self.Content;
			if (content == null) {
				throw new InvalidOperationException("Response has no content.");
			}

			return content;
		}
	}
}
