/*
 * Holds dotted error code strings in two groups, one with a system prefix and one with a proxy
 * prefix, plus a comparer for matching them. Each code is a compile-time constant built by putting
 * the group's private prefix in front of a name, so Proxy.SubdomainInUse is
 * "proxy.subdomainInUse". Changing a Prefix renames every code in that group.
 */
namespace CyroRex.Expose.Net;

internal class ExposeErrorCodeName
{
	/// <summary>
	/// The nested class named System hides the System namespace inside this class, so the field
	/// type needs the global:: prefix. The comparer ignores case, so "PROXY.TUNNELNOTFOUND" matches
	/// TunnelNotFound, which plain string equality would not.
	/// </summary>
	public static readonly global::System.StringComparer Comparer = StringComparer.OrdinalIgnoreCase;

	public static class System
	{
		private const string Prefix = "system";

		public const string Unspecified = $"{Prefix}.general";

		public const string Validation = $"{Prefix}.validation";

		public const string ResourceConcurrency = $"{Prefix}.resourceConcurrency";

		public const string TooManyRequests = $"{Prefix}.tooManyRequests";

		public const string Unauthenticated = $"{Prefix}.unauthenticated";

		public const string Unauthorized = $"{Prefix}.unauthorized";
	}

	public static class Proxy
	{
		private const string Prefix = "proxy";

		public const string General = $"{Prefix}.general";

		public const string Subdomain = $"{Prefix}.subdomain";

		public const string SubdomainNotFound = $"{Prefix}.subdomainNotFound";

		public const string SubdomainNotValid = $"{Prefix}.subdomainNotValid";

		public const string SubdomainForbidden = $"{Prefix}.subdomainForbidden";

		public const string CustomSubdomainNotAllowed = $"{Prefix}.customSubdomainNotAllowed";

		public const string SubdomainInvalid = $"{Prefix}.subdomainInvalid";

		public const string SubdomainInUse = $"{Prefix}.subdomainInUse";

		public const string TunnelNotFound = $"{Prefix}.tunnelNotFound";

		public const string ServerError = $"{Prefix}.serverError";

		public const string EndpointError = $"{Prefix}.endpointError";

		public const string EndpointServiceError = $"{Prefix}.endpointServiceError";

		public const string Terminated = $"{Prefix}.terminated";
	}
}
