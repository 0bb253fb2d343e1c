/*
 * Result of checking one subdomain for an organization. It pairs optional organization and
 * subdomain ids with the subdomain name and an optional proxy error reason.
 */
using System;
using CommunityToolkit.Diagnostics;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Organizations;

public sealed record OrganizationSubdomainValidationResult
{
    public OrganizationSubdomainValidationResult(
        Guid? organizationId,
        Guid? subdomainId,
        SubdomainName subdomainName,
        CreateProxyErrorReason? errorReason)
    {
        // A result with no error reason must carry a subdomain id, so a null id throws here; a
        // failed result may lack both ids.
        if (errorReason is null)
        {
            Guard.IsNotNull(subdomainId, nameof(subdomainId));
        }

        OrganizationId = organizationId;
        SubdomainId = subdomainId;
        SubdomainName = subdomainName;
        ErrorReason = errorReason;
    }

    public Guid? OrganizationId { get; }

    public Guid? SubdomainId { get; }

    public SubdomainName SubdomainName { get; }

    public CreateProxyErrorReason? ErrorReason { get; }
}
