using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net.Problems;

// The constructors the problem details' parameterless constructors chain to; each fills the
// title, status and Expose error code of its problem.

public partial class ProxySubdomainNotFoundProblemDetails
{
    /// <summary>
    /// A null subdomain name interpolates as empty text, which gives the title Subdomain "" was not
    /// found.
    /// </summary>
    public ProxySubdomainNotFoundProblemDetails(SubdomainName? subdomainName)
        : base(title: $"Subdomain \"{subdomainName}\" was not found", status: 404, error: ExposeError.ProxySubdomainNotFound)
    {
        SubdomainName = subdomainName;
    }
}

public partial class ProxySubdomainForbiddenProblemDetails
{
    public ProxySubdomainForbiddenProblemDetails(SubdomainName? subdomainName)
        : base(title: $"Subdomain \"{subdomainName}\" is forbidden", status: 403, error: ExposeError.ProxySubdomainForbidden)
    {
        SubdomainName = subdomainName;
    }
}

public partial class ProxySubdomainInvalidProblemDetails
{
    public ProxySubdomainInvalidProblemDetails(SubdomainName? subdomainName)
        : base(title: $"Subdomain \"{subdomainName}\" is not valid", status: 400, error: ExposeError.ProxySubdomainInvalid)
    {
        SubdomainName = subdomainName;
    }
}

public partial class ProxySubdomainInUseProblemDetails
{
    public ProxySubdomainInUseProblemDetails(SubdomainName? subdomainName)
        : base(title: $"Subdomain \"{subdomainName}\" is already in use", status: 409, error: ExposeError.ProxySubdomainInUse)
    {
        SubdomainName = subdomainName;
    }
}

public partial class ProxyServerErrorProblemDetails
{
    /// <summary>
    /// Without a status this reports 502. The detail is the reason's message, and it is null when
    /// no reason is given.
    /// </summary>
    public ProxyServerErrorProblemDetails(SubdomainName? subdomainName, ProxyServerErrorFailureReason? reason, int? status)
        : base(title: "The proxy server failed", status: status ?? 502, detail: reason?.Message, error: ExposeError.ProxyServerError)
    {
        SubdomainName = subdomainName;
        Reason = reason;
    }
}

public partial class ProxyConnectionAbortedProblemDetails
{
    /// <summary>
    /// This is the only problem here that reports ProxyTerminated.
    /// </summary>
    public ProxyConnectionAbortedProblemDetails(SubdomainName? subdomainName, ProxyTerminatedFailureReason? reason)
        : base(title: "The proxy connection was aborted", status: 502, detail: reason?.Message, error: ExposeError.ProxyTerminated)
    {
        SubdomainName = subdomainName;
        Reason = reason;
    }
}

public partial class ProxyEndpointErrorProblemDetails
{
    public ProxyEndpointErrorProblemDetails(SubdomainName? subdomainName, ProxyEndpointFailureReason? reason)
        : base(title: "The shared endpoint failed", status: 502, detail: reason?.Message, error: ExposeError.ProxyEndpointError)
    {
        SubdomainName = subdomainName;
        Reason = reason;
    }
}

public partial class ProxyEndpointServiceErrorProblemDetails
{
    public ProxyEndpointServiceErrorProblemDetails(SubdomainName? subdomainName, ProxyEndpointServiceFailureReason? reason)
        : base(title: "The shared service could not be reached", status: 502, detail: reason?.Message, error: ExposeError.ProxyEndpointServiceError)
    {
        SubdomainName = subdomainName;
        Reason = reason;
    }
}

public partial class ProxyFailureProblemDetails
{
    /// <summary>
    /// The catch-all proxy problem. It carries ProxyUnspecified and always 502.
    /// </summary>
    public ProxyFailureProblemDetails(SubdomainName? subdomainName, ProxyFailureReason? reason)
        : base(title: "The proxy request failed", status: 502, detail: reason?.Message, error: ExposeError.ProxyUnspecified)
    {
        SubdomainName = subdomainName;
        Reason = reason;
    }
}

public partial class ResourceConcurrencyProblemDetails
{
    /// <summary>
    /// Only Type.Name is kept, so there is no namespace, and a generic type keeps its arity suffix,
    /// e.g. "List`1".
    /// </summary>
    public ResourceConcurrencyProblemDetails(Type? entityType, string? concurrencyStamp)
        : this(entityType?.Name, concurrencyStamp)
    {
    }

    /// <summary>
    /// Reports 409, the same status as a subdomain in use, so tell the two apart by error code.
    /// </summary>
    public ResourceConcurrencyProblemDetails(string? entityName, string? concurrencyStamp)
        : base(title: "The resource was changed by another request", status: 409, error: ExposeError.ResourceConcurrency)
    {
        EntityName = entityName;
        ConcurrencyStamp = concurrencyStamp;
    }
}

public partial class TooManyRequestsProblemDetails
{
    public TooManyRequestsProblemDetails(TimeSpan? retryAfter)
        : base(title: "Too many requests", status: 429, error: ExposeError.TooManyRequests)
    {
        RetryAfter = retryAfter;
    }
}

public partial class TunnelNotFoundProblemDetails
{
    /// <summary>
    /// Status passes through as given, even null. Only SubdomainName is set, and TunnelId stays
    /// unset.
    /// </summary>
    public TunnelNotFoundProblemDetails(SubdomainName? subdomainName, int? status)
        : base(title: CreateDefaultTitle(null, subdomainName), status: status, error: ExposeError.ProxyTunnelNotFound)
    {
        SubdomainName = subdomainName;
    }

    /// <summary>
    /// Only TunnelId is set, and SubdomainName stays unset. The title is built from the id alone.
    /// </summary>
    public TunnelNotFoundProblemDetails(TunnelId? tunnelId, int? status)
        : base(title: CreateDefaultTitle(tunnelId, null), status: status, error: ExposeError.ProxyTunnelNotFound)
    {
        TunnelId = tunnelId;
    }
}
