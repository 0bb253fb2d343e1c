/*
 * Request for an access token that names a subdomain and optionally an organization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CyroRex.Expose.Net.Licensing.Validators.Organization;

namespace CyroRex.Expose.Net.Licensing.ExposeUsers;

public class GetAuthTokenRequest : IValidatableObject
{
    public Guid? OrganizationId { get; init; } = null;

    public string SubdomainName { get; init; } = string.Empty;

    /// <summary>
    /// Rejects any SubdomainName that does not match Subdomain.NameRegex, reporting the error
    /// against SubdomainName; OrganizationId is not checked here.
    /// </summary>
    public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
    {
        if (!Subdomain.NameRegex.IsMatch(SubdomainName))
            yield return new ValidationResult("Value is required.", new[] { nameof(SubdomainName) });
    }
}
