/*
 * Estimates a size for HTTP requests and responses to measure them for rate limiting. Strings
 * count twice their character count, and a null string counts zero. User-info and header name and
 * value lengths count once per character. Bodies add their length. Fixed constants are added per
 * message, so even an empty message measures above zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net.RateLimiting;

public static class RateLimitMeasurableHelper
{
	public static int GetSize(HttpRequest request)
	{
		string? version = request.Version;

		// A missing request body counts as zero, while the fixed 4 and 1 are always added.
		return GetSize(request.Method) + GetSize(request.Scheme) + GetSize(request.UserInfo) + GetSize(request.Host) +
				4 + GetSize(request.Path) + GetSize(request.QueryString) +
				GetSize(request.Headers) + (request.Body?.Length ?? 0) + 1
			+ GetSize(version);
	}

	public static int GetSize(HttpResponse response)
	{
		string? version = response.Version;

		return GetSize(version)
			+ 4 + GetSize(response.ReasonPhrase) + GetSize(response.Headers) + response.Body.Length + 1;
	}

	private static int GetSize(HttpRequestUserInfo? userInfo) =>
		(userInfo?.UserName?.Length ?? 0) + (userInfo?.Password?.Length ?? 0);

	private static int GetSize(IEnumerable<HttpHeader> headers) => headers.Sum(GetSize);
	/// <summary>
	/// A header named "Host" with value "a.b" adds 4 + 3 = 7, with no doubling, unlike
	/// GetSize(string).
	/// </summary>
	private static int GetSize(HttpHeader? header) => (header?.Name?.Length ?? 0) + (header?.Value?.Length ?? 0);

	public static int GetSize(HttpMethod method) => GetSize(method.Method);
	/// <summary>
	/// A null string propagates to a null product and then falls back to 0; "GET" gives 3 * 2 = 6.
	/// </summary>
	public static int GetSize(string? s) => s?.Length * 2 ?? 0;
}
