using System;
using System.Net;
using System.Net.Http;

namespace CyroRex.mPOS.ApiClient.Models {
	/// <summary>
	/// Plain request description; Headers is created once here and only its contents can change.
	/// </summary>
	public class Request {
		public Request() {
			Headers = new WebHeaderCollection();
		}
		/// <summary>
		/// When true, the sender is expected to attach the access token.
		/// </summary>
		public bool Authorize { get; set; }

		public Uri RequestUri { get; set; }

		public string Method { get; set; }

		public object Payload { get; set; }

		/// <summary>
		/// Gets the headers of the request.
		/// </summary>
		/// <value>The headers of the request.</value>
		public WebHeaderCollection Headers { get; }
	}
}
