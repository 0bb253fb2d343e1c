namespace CyroRex.Expose.Net;

public static class DefaultHeaderNames
{
	/// <summary>
	/// Header that carries a request id between the agent and the service.
	/// </summary>
	public static readonly string XExposeRequestId = "x-expose-request-id";

	public static readonly string XExposeAgent = "x-expose-agent";

	/// <summary>
	/// The original host. To be used when using reverse proxies or similar (HTTP 5/7).
	/// </summary>
	/// <remarks>https://datatracker.ietf.org/doc/html/rfc7230#section-5.4</remarks>
	public static readonly string XExposeOriginalHost = "x-expose-original-host";

	/// <summary>
	/// De-facto standard header for identifying the original host requested by the client in the Host HTTP request header, since the host name and/or port of the reverse proxy (load balancer) may differ from the origin server handling the request. In this case, the original host requested by the client will be present in the X-Forwarded-Host HTTP request header.
	/// </summary>
	/// <remarks>https://en.wikipedia.org/wiki/List_of_HTTP_header_fields</remarks>
	public static readonly string XForwardedHost = "x-forwarded-host";

	/// <summary>
	/// Older header names, still recognised for older clients.
	/// </summary>
	public static class Legacy
	{
		public static readonly string XExposedBy = "x-exposed-by";
	}
}
