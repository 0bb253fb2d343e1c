/*
 * Immutable, enumerable collection of per-subdomain validation results. Callers can look up the
 * first result with a given error reason, or narrow the results by subdomain ids or names and
 * throw a subdomain exception for the first failure found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.Expose.Net.Exceptions;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Organizations;

public sealed class OrganizationSubdomainsValidationResult : IEnumerable<OrganizationSubdomainValidationResult>
{
    private readonly IImmutableList<OrganizationSubdomainValidationResult> _items;

    public OrganizationSubdomainsValidationResult(IImmutableList<OrganizationSubdomainValidationResult> items)
    {
        _items = GuardEx.IsNotNull(items, nameof(items));
    }

    public bool TryFindFirst(
        CreateProxyErrorReason errorReason,
        [NotNullWhen(true)] out OrganizationSubdomainValidationResult? result)
    {
        // Returns the first result with that reason in list order, or null when none has it.
        result = _items.FirstOrDefault(i => i.ErrorReason == errorReason);
        return result != default!;
    }

    public void EnsureValidity(IEnumerable<Guid>? subdomainIds = null)
    {
        var identified = _items;
        if (subdomainIds is not null)
        {
            // Results without a SubdomainId are dropped whenever ids are given, so they can never
            // cause a throw in this overload.
            identified = _items
                .Where(i => i.SubdomainId.HasValue && subdomainIds.Contains(i.SubdomainId.Value))
                .ToImmutableList();
        }

        EnsureValidity(identified);
    }

    public void EnsureValidity(IEnumerable<SubdomainName>? subdomainNames = null)
    {
        // With no names given, every result is checked.
        var identified = _items;
        if (subdomainNames is not null)
        {
            identified = _items
                .Where(i => subdomainNames.Contains(i.SubdomainName))
                .ToImmutableList();
        }

        EnsureValidity(identified);
    }

    /// <summary>
    /// Checks run in a fixed order: not found, then forbidden, then bad request, throwing for the
    /// first match of that kind. A list holding both a Forbidden and an IdentifierNotFound result
    /// therefore throws SubdomainNotFoundException, and results with no error reason never throw.
    /// </summary>
    private static void EnsureValidity(IImmutableList<OrganizationSubdomainValidationResult> items)
    {
        var notFound = items.FirstOrDefault(i => i.ErrorReason == CreateProxyErrorReason.IdentifierNotFound);
        if (notFound != default!)
        {
            throw new SubdomainNotFoundException((string)notFound.SubdomainName);
        }

        var forbidden = items.FirstOrDefault(i => i.ErrorReason == CreateProxyErrorReason.Forbidden);
        if (forbidden != default!)
        {
            throw new SubdomainForbiddenException(forbidden.SubdomainName);
        }

        var invalid = items.FirstOrDefault(i => i.ErrorReason == CreateProxyErrorReason.BadRequest);
        if (invalid != default!)
        {
            throw new SubdomainInvalidException(invalid.SubdomainName);
        }
    }

    public IEnumerator<OrganizationSubdomainValidationResult> GetEnumerator() => _items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
